/*
 * Groups one tile theme's sprites, ghost prefabs, particle and node list, with helpers to read the
 * nodes.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class TileSet
{
    public TileSetType tileSetName;

    public GameObject tileSetParticle;

    public Sprite keyLockedSprite;
    public Sprite ghostLockedSprite;
    public Sprite endSprite;
    public Sprite startSprite;

    public GameObject ghostPrefab;
    public GameObject bigGhostPrefab;

    public List<NodeInfo> tileInfo = new List<NodeInfo>();

    public NodeInfo GetRandomNode()
    {
        // The integer Random.Range excludes its maximum, so indices 0 to Count-1 can be chosen; an
        // empty list throws.
        return tileInfo[Random.Range(0, tileInfo.Count)];
    }

    public int GetTileSetMaxCount()
    {
        return tileInfo.Count;
    }

    public NodeInfo GetNodeInfo(int index)
    {
        return tileInfo[index];
    }
}
