using UnityEngine;
using DG.Tweening;

/// <summary>
/// Particles on the timer pickup that carry its seconds to a target: they fly there, add the time
/// on arrival and end the pickup they belong to.
/// </summary>
public class TargetParticles : MonoBehaviour
{
    const float flyDuration = 0.5f;

    public void SetTargetAndMove(Transform target, int seconds)
    {
        gameObject.SetActive(true);
        SoundManager.instance.PlaySFX(AudioID.TIME_MOVE);
        transform.DOMove(target.position, flyDuration).OnComplete(() =>
        {
            LevelManager.instance.ExtraTime(seconds);
            CollectableBase pickup = transform.parent.GetComponent<CollectableBase>();
            pickup.OnPickUpEnd();
            pickup.DestroyObject();
        });
    }
}
