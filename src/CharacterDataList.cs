/*
 * Asset holding the CharacterData entries; CharacterManager walks this list in order when it
 * builds the grid.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterDataList : ScriptableObject {
    public List<CharacterData> charDataList;
}
