/*
 * Base for pickups: two pickup hooks, and a DestroyObject that destroys the GameObject unless a
 * subclass overrides it.
 */
using UnityEngine;

public abstract class CollectableBase : MonoBehaviour {

    public abstract void NormalPickUp();
    public abstract void OnPickUpEnd();

    public virtual void DestroyObject()
    {
        Destroy(this.gameObject);
    }
}
