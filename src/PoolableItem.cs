/*
 * Marks an object with the id ObjectPool files it under.
 */
using UnityEngine;

public class PoolableItem : MonoBehaviour
{
    public PoolObjectID mID;
}
