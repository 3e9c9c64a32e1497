/*
 * Keeps per-id lists of inactive GameObjects so objects are reused instead of created each time.
 * On Start, the instance held in the static field instantiates _initialPoolSpawn copies of each
 * prefab in poolPrefabs, keyed by the prefab's PoolableItem id. GetPooledObject hands out the
 * first stored copy, or a fresh one when the list is empty. PoolObject stops an object's tweens,
 * deactivates it and files it back under its id.
 */
using DG.Tweening;
using UnityEngine;
using System.Collections.Generic;

public class ObjectPool : MonoBehaviour
{
    // Instance Variable
    public static ObjectPool instance;
    
    // Inspector Variable
    [SerializeField]
    private int _initialPoolSpawn = 10;

    // Pool Reference
    public List<PoolableItem> poolPrefabs = new List<PoolableItem>();

    // Private Variable
    private Dictionary<PoolObjectID, List<GameObject>> _pooledList = new Dictionary<PoolObjectID, List<GameObject>>();

    //=================================================================
    // Functions
    //=================================================================
    #region FUNCTIONS

    void Awake()
    {
        instance = this;
    }

    void Start ()
    {
        // If a later ObjectPool's Awake replaced the static instance, this one skips prefilling
        // and leaves its lists empty.
        if (ObjectPool.instance != this)
            return;

        LoadPrefabsIntoPool();
    }

    void OnDestroy()
    {
        instance = null;
    }

    void LoadPrefabsIntoPool()
    {
        for (int i = 0; i < poolPrefabs.Count; ++i)
        {
            List<GameObject> tempList = new List<GameObject>();

            for (int j = 0; j < _initialPoolSpawn; ++j)
            {
                GameObject go = Instantiate(poolPrefabs[i].gameObject);
                go.SetActive(false);
                go.transform.SetParent(transform);
                tempList.Add(go);
            }

            // Assignment, not Add, so two prefabs sharing an mID leave only the later one's copies
            // listed.
            _pooledList[poolPrefabs[i].mID] = tempList;
        }
    }



    public GameObject GetPooledObject(PoolObjectID id)
    {
        GameObject go = null;

        if (_pooledList.ContainsKey(id))
        {
            if (_pooledList[id].Count <= 0)
            {
                // An empty list does not fail: a new copy of the matching prefab is made, and it
                // joins the list only when passed to PoolObject.
                go = Instantiate(GetObjectToMakeMore(id));
            }

            else
            {
                go = _pooledList[id][0];
                _pooledList[id].Remove(go);
            }
        }

        else
        {
            Debug.LogErrorFormat("<b>NO MATCHING ID FOUND </b>");
        }

        go.SetActive(true);
        return go;
    }

    public void PoolObject(GameObject obj)
    {
        // We kill any tween on the pooled object before disabling
        DOTween.Kill(obj.transform);

        obj.SetActive(false);
        // SetParent keeps world scale by changing local scale, so the old local scale is saved and
        // restored to keep the object's size for its next use.
        Vector3 tempScale = obj.transform.localScale;
        obj.transform.SetParent(transform);
        obj.transform.localScale = tempScale;

        PoolableItem item = obj.GetComponent<PoolableItem>();

        
        if(obj.GetComponent<PoolableItem>() == null)
        {
            Debug.LogErrorFormat("<b> NOT A POOLABLE OBJECT </b>");
        }


        else if (_pooledList.ContainsKey(item.mID))
        {
            _pooledList[item.mID].Add(obj);
        }

        else
        {
            Debug.LogErrorFormat("<b> NO MATCHING ID FOUND </b>");
        }
    }

    GameObject GetObjectToMakeMore(PoolObjectID id)
    {
        for (int i = 0; i < poolPrefabs.Count; ++i)
        {
            if (poolPrefabs[i].mID == id)
                return poolPrefabs[i].gameObject;
        }

        return null;
    }


    #endregion
}
