using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Persistent holder of each character's unlock state and power level, and of the unlocked and
/// maxed counts that CharacterManager keeps; saved under "Character_SaveData" as a
/// CharacterSaveData. The characters themselves are CharacterManager's list.
/// </summary>
public class CharacterDataHandler : MonoBehaviour, ISaveGameData
{
    public static CharacterDataHandler instance;

    /// <summary>
    /// Raised by CharacterManager: an unlock there, and an upgrade that reaches the cap.
    /// </summary>
    public int mCharactersUnlocked, mCharactersMaxed;

    /// <summary>
    /// Fragments one unlock or level-up spends: the five that fly in on the unlock panel.
    /// </summary>
    private const int FRAGMENT_REQUIREMENT = 5;

    private Dictionary<CharacterID, CharacterStateData> _chars = new Dictionary<CharacterID, CharacterStateData>();

    private void Awake()
    {
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }

        instance = this;
        DontDestroyOnLoad(gameObject);
        SaveDataManager.Instance.RegisterSaveGameData("Character_SaveData", this);
    }

    private CharacterStateData State(CharacterID id)
    {
        CharacterStateData state;
        if (!_chars.TryGetValue(id, out state))
        {
            state = new CharacterStateData();
            _chars[id] = state;
        }
        return state;
    }

    public int GetPowerLevel(CharacterID id)
    {
        return State(id).mPowerLevel;
    }

    public void SetPowerLevel(CharacterID id, int level)
    {
        State(id).mPowerLevel = level;
    }

    public bool IsCharUnlocked(CharacterID id)
    {
        return State(id).mIsUnlocked;
    }

    public void UnlockCharacter(CharacterID id)
    {
        State(id).mIsUnlocked = true;
    }

    /// <summary>
    /// The cap is the last perLevelValues index, as in CharacterManager.UpgradeCharacter.
    /// </summary>
    public bool IsCharMaxedLevel(CharacterID id)
    {
        return GetPowerLevel(id) >= CharacterManager.instance.GetCharDataFromID(id).mCharPower.perLevelValues.Count - 1;
    }

    /// <summary>
    /// Empty until the save has been loaded or found to be a new game.
    /// </summary>
    public bool IsStillEmpty()
    {
        return !SaveDataManager.Instance.IsGameDataLoaded;
    }

    public int GetFragmentUnlockRequirement(CharacterData data)
    {
        return FRAGMENT_REQUIREMENT;
    }

    /// <summary>
    /// A fragment character picked at random, leaving out maxed ones while any other remains.
    /// </summary>
    public CharacterData GetRandomFragmentChar()
    {
        List<CharacterData> chars = CharacterManager.instance.charData.charDataList.FindAll(c => c.mIsFragmentChar);
        List<CharacterData> open = chars.FindAll(c => !IsCharMaxedLevel(c.mCharID));
        if (open.Count > 0)
        {
            chars = open;
        }
        return chars[Random.Range(0, chars.Count)];
    }

    public Sprite GetFragmentIcon(FRAGMENT_ID id)
    {
        return CharacterManager.instance.charData.charDataList.Find(c => c.mIsFragmentChar && c.mFragmentID == id).mFragmentIconSprite;
    }

    public string GetSaveGameData()
    {
        return JsonConvert.SerializeObject(new CharacterSaveData { mCharData = _chars, mCharMaxed = mCharactersMaxed, mCharUnlocked = mCharactersUnlocked });
    }

    public void LoadSaveGameData(int versionNumber, string dataString)
    {
        CharacterSaveData data = JsonConvert.DeserializeObject<CharacterSaveData>(dataString);
        _chars = data.mCharData ?? new Dictionary<CharacterID, CharacterStateData>();
        mCharactersMaxed = data.mCharMaxed;
        mCharactersUnlocked = data.mCharUnlocked;
    }
}
