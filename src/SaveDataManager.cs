/*
 * Collects one string per key from registered ISaveGameData handlers into a JSON dictionary, adds
 * the data version, and stores the result under a single ObscuredPrefs key. Loading parses that
 * dictionary back and hands each handler its own string. The manager is a lazily created
 * singleton, and CurrentGameDataVersion must be set before LoadGame, because a stored version
 * above it makes the load fail. The plain classes at the top hold player, achievement, character
 * and tutorial fields.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayerSaveData
{
    public int mGold;
    public int mElixir;
    public int mBestScore;
    public int mBestLevel;
    public int mPlayCount;
    public bool mFirstTimer;
    public Dictionary<FRAGMENT_ID, int> mFragmentsCount;
    public int mFBCollected;
    public int mTwitterCollected;
    public int mInstaCollected;
    public int mYoutubeCollected;
    public int mLastChosenChar;
}

public class AchievementSaveData
{
    public Dictionary<AchievementType, AchievementStateData> mAchievements = new Dictionary<AchievementType, AchievementStateData>();
}

public class AchievementStateData
{
    public int mProgressLevel;
    public int mCollectionLevel;
    public int mProgress;
}

public class CharacterSaveData
{
    public Dictionary<CharacterID, CharacterStateData> mCharData = new Dictionary<CharacterID, CharacterStateData>();
    public int mCharMaxed;
    public int mCharUnlocked;
}

public class CharacterStateData
{
    public bool mIsUnlocked;
    public int mPowerLevel;
}

public class TutorialSaveData
{
    public bool mBasic_tutorial;
    public bool mFree_elixir_tutorial;
    public bool mFree_money_tutorial;
    public bool mKey_Tutorial;
    public bool mGhost_Tutorial;
    public bool mUse_elixir_tutorial;
    public bool mFragment_tutorial;
}

/// <summary>
/// Handling of saving and loading. Loads the customized save data object and optionally encrypts it for for safety
/// </summary>
public class SaveDataManager
{
	private const string SAVEKEY_GAME_DATA = "GAMEDATA";
    private const string SAVEKEY_VERSION = "VERSION";

    private Dictionary<string, ISaveGameData> handlers = new Dictionary<string, ISaveGameData>();
    /// <summary>
    /// -1 means "not set"; the setter accepts a value only while the field is still negative, so
    /// the first non-negative assignment is final.
    /// </summary>
    private int currentGameDataVersion = -1; // default value
    private Dictionary<string, string> loadedGameDataDictionary = null; // lazy load when needed when LoadSaveData is called
    private int loadedGameDataVersion = 0;

    private static SaveDataManager instance = null;
    public static SaveDataManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new SaveDataManager();
            }

            return instance;
        }
    }

    public static void DestroyInstance()
    {
        instance = null;
    }

    public delegate void OnGameData();

    public static event OnGameData OnGameDataLoaded;
    public static event OnGameData OnNewGameData;

    #region Public Methods
    public bool IsSaveEnabled { get; set; }

    public bool IsGameDataLoaded { get { return loadedGameDataDictionary != null; } }

	public int LoadedGameDataVersion
	{
		get
		{
            // lazy loading
            if (loadedGameDataVersion == 0)
            {
                // 0 doubles as "not read yet", so a stored version of 0 is parsed again on each
                // access; reading needs a loaded dictionary with a VERSION entry.
                loadedGameDataVersion = JsonConvert.DeserializeObject<int>(loadedGameDataDictionary[SAVEKEY_VERSION]);
            }

            return loadedGameDataVersion;
        }
	}

    public int CurrentGameDataVersion
    {
        get { return currentGameDataVersion; }
        set
        {
            if (currentGameDataVersion < 0)
            {
                currentGameDataVersion = value;
            }
            else
            {
                Debug.LogWarning("Game Data Version cannot be changed twice!");
            }
        } 
    }

    public void RegisterSaveGameData(string key, ISaveGameData handler)
    {
        // A duplicate key replaces the old handler with a warning. When data is already loaded,
        // the new handler is fed at once, so registration may come before or after LoadGame.
        if (!handlers.ContainsKey(key))
        {
            handlers.Add(key, handler);
        }
        else
        {
            Debug.LogWarning("SaveGameSystem : Key [" + key + "] already exists! Overwriting with new handler!");
            handlers[key] = handler;
        }

        if (IsGameDataLoaded)
        {
            LoadGameDataToHandler(key, handler);
        }
    }

    /// <summary>
    /// Call this when you are ready to save the game. This will aggregate the sum of SaveGameData.GetSaveGameData from all registered handlers, and call ObscuredPrefs.SetString 
    /// based on your customized SaveGameData class
    /// </summary>
    public string SaveGame()
    {
        Dictionary<string, string> gameDataDictionary = new Dictionary<string, string>();

        foreach (KeyValuePair<string, ISaveGameData> kvp in handlers)
        {
            gameDataDictionary.Add(kvp.Key, kvp.Value.GetSaveGameData());
        }

        // Handler keys must differ from VERSION, since Dictionary.Add throws on a duplicate. With
        // one handler "player" and version 3, the stored string is {"player":"...","VERSION":"3"},
        // with the version as JSON text inside the outer JSON.
        gameDataDictionary.Add(SAVEKEY_VERSION, JsonConvert.SerializeObject(currentGameDataVersion));

        string gameData = JsonConvert.SerializeObject(gameDataDictionary);
        ObscuredPrefs.SetString(SAVEKEY_GAME_DATA, gameData);
        ObscuredPrefs.Save();

        return gameData;
    }

    /// <summary>
    /// Call this when you are ready to load the data. Will trigger SaveGameData.LoadSaveGameData on all registered handlers
    /// </summary>
    public bool LoadGame()
    {
        string gameData = GetSaveData();
        // if new game
        if (gameData == string.Empty)
        {
            if (OnNewGameData != null)
            {
                OnNewGameData();
            }

            loadedGameDataDictionary = new Dictionary<string, string>();

            return true;
        }
        else
        {
            loadedGameDataDictionary = JsonConvert.DeserializeObject<Dictionary<string, string>>(gameData);

            // With a saved version of 4 and a current version of 3, the load is refused: the
            // dictionary is cleared, no handler is fed, no event fires and false is returned. An
            // unset current version of -1 refuses any save stored with version 0 or above.
            if (LoadedGameDataVersion > CurrentGameDataVersion)
            {
                loadedGameDataDictionary = null;
                return false;
            }

            if (loadedGameDataDictionary != null)
            {
                foreach (KeyValuePair<string, ISaveGameData> kvp in handlers)
                {
                    LoadGameDataToHandler(kvp.Key, kvp.Value);
                }
            }

            if (OnGameDataLoaded != null)
            {
                OnGameDataLoaded();
            }

            return true;
        }
    }

    private void LoadGameDataToHandler(string key, ISaveGameData handler)
    {
        // Missing or empty entries are skipped so the handler keeps its defaults, and a handler's
        // exception is only logged, so one bad entry does not stop the other handlers from
        // loading.
        try
        {
            // might have a new field...
            if (loadedGameDataDictionary.ContainsKey(key) && !string.IsNullOrEmpty(loadedGameDataDictionary[key]))
            {
                handler.LoadSaveGameData(LoadedGameDataVersion, loadedGameDataDictionary[key]);
            }
        }
        catch (Exception e)
        {
            Debug.LogWarningFormat("SaveGameSystem.LoadGameDataToHandler : Error when loading game data to key {0}: {1}", key, e.Message);
        }
    }

    public void SetSaveData(string newSaveData)
    {
        // Writes the raw string without touching the loaded dictionary; it takes effect at the
        // next LoadGame.
        ObscuredPrefs.SetString(SAVEKEY_GAME_DATA, newSaveData);
        ObscuredPrefs.Save();
    }

    public string GetSaveData()
    {
        return ObscuredPrefs.GetString(SAVEKEY_GAME_DATA);
    }

    public void ClearSaveData()
    {
        ObscuredPrefs.DeleteKey(SAVEKEY_GAME_DATA);
        ObscuredPrefs.Save();

        // Nulling the dictionary makes IsGameDataLoaded false, so later registrations wait for the
        // next LoadGame.
        loadedGameDataDictionary = null;
    }
    #endregion

    public void CloudSaveCallback(GSCode code)
    {
    }

    public void ForceReload()
    {
    }
}
