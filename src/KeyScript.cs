/*
 * Key pickup. Two glow sprites spin in opposite directions while idle, and a particle object is
 * shown on pickup. On pickup end the spin stops, and the key punches, shrinks to nothing and is
 * destroyed.
 */
using UnityEngine;
using DG.Tweening;

public class KeyScript : CollectableBase {

    public GameObject myParticle;

    public Transform glowParticle_1;
    public Transform glowParticle_2;

    private void Start()
    {
        StopEmission();
        // Incremental loops add 90 degrees every second until DOKill in OnPickUpEnd stops them.
        glowParticle_1.DOLocalRotate(Vector3.forward * 90, 1.0f, RotateMode.Fast).SetLoops(-1,LoopType.Incremental).SetEase(Ease.Linear);
        glowParticle_2.DOLocalRotate(Vector3.back * 90, 1.0f, RotateMode.Fast).SetLoops(-1, LoopType.Incremental).SetEase(Ease.Linear);
    }

    public override void NormalPickUp()
    {
        StartEmission();
    }

    public override void OnPickUpEnd()
    {
        myParticle.SetActive(false);
        // Passing false stops the spin where it is instead of snapping it to its end.
        glowParticle_1.DOKill(false);
        glowParticle_2.DOKill(false);

        ShrinkKey();
    }

    void StartEmission()
    {
        myParticle.SetActive(true);
    }

    void StopEmission()
    {
        myParticle.SetActive(false);
    }

    void ShrinkKey()
    {
        transform.DOPunchScale(Vector3.one, 0.2f, 1, 1f).OnComplete(ScaleKeyDown);
    }

    void ScaleKeyDown()
    {
        transform.DOScale(Vector3.zero, 0.1f).OnComplete(DestroyObject);
    }
}
