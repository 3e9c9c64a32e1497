using UnityEngine;
using DG.Tweening;
using MovementEffects;

public class HintGlowScript : MonoBehaviour
{
    public GameObject glowParticle;
    public Timing myTiming;
    public SpriteRenderer glowRenderer;

    // Use this for initialization
    void Start()
    {
        // Hidden until a hint is requested.
        glowParticle.SetActive(false);
    }

    public void PlayGlowParticle()
    {
        glowParticle.SetActive(true);

        // An earlier play still running is stopped, so its fade-out cannot hide this one; alpha
        // resets to zero so every play fades in from invisible.
        glowRenderer.DOKill();
        var col = Color.white;
        col.a = 0;
        glowRenderer.color = col;

        // Fades in over 0.3s and out over 0.3s, then hides the particle, for 0.6s in total.
        glowRenderer.DOFade(1, 0.3f).OnComplete(() =>
        {
            glowRenderer.DOFade(0, 0.3f).OnComplete(() =>
            {
                glowParticle.SetActive(false);
            });
        });
    }
}
