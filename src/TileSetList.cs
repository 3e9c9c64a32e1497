/*
 * ScriptableObject asset holding a serialized list of TileSet entries.
 */
using System.Collections.Generic;
using UnityEngine;

public class TileSetList : ScriptableObject
{
    public List<TileSet> tileList;
}
