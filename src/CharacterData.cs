/*
 * Serializable record for one character, held in CharacterDataList and read by the selection UI
 * and CharacterManager.
 */
using UnityEngine;

[System.Serializable]
public class CharacterData {
    public CharacterID mCharID;
    public string mCharName;
    public Sprite mCharAvatar;
    public string mCharPrefabPath;
    public CharacterPowerScript mCharPower;
    public CharacterSortID mSortID;
    /// <summary>
    /// Folder under Resources; CharacterManager appends /Down, /Fall, /Left, /Right or /Up to it to
    /// load sprites.
    /// </summary>
    public string mSpriteResourceFolder;
    
    //Related to Fragment Chars
    public bool mIsFragmentChar;
    public FRAGMENT_ID mFragmentID;
    public Sprite mFragmentIconSprite;
    public string mCharWebString;
}
