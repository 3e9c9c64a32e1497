using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Persistent holder of every achievement's progress, reached tier and claimed tier, saved under
/// "Achievement_SaveData" as an AchievementSaveData. mDataList holds the AC_* assets.
/// </summary>
public class AchievementController : MonoBehaviour, ISaveGameData
{
    public static AchievementController instance;

    public List<AchievementData> mDataList = new List<AchievementData>();
    public Dictionary<AchievementType, AchievementStateData> mAchievementList = NewList();

    private void Awake()
    {
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }

        instance = this;
        DontDestroyOnLoad(gameObject);
        SaveDataManager.Instance.RegisterSaveGameData("Achievement_SaveData", this);
    }

    /// <summary>
    /// One entry for every type, so callers can index any type.
    /// </summary>
    private static Dictionary<AchievementType, AchievementStateData> NewList()
    {
        Dictionary<AchievementType, AchievementStateData> list = new Dictionary<AchievementType, AchievementStateData>();
        for (AchievementType t = 0; t < AchievementType.TOTAL; t++)
        {
            list[t] = new AchievementStateData();
        }
        return list;
    }

    public int GetAchievementLevel(AchievementType t)
    {
        return mAchievementList[t].mProgressLevel;
    }

    public void SetAchievementLevel(AchievementType t, int level)
    {
        mAchievementList[t].mProgressLevel = level;
    }

    public int GetAchievementCollectionState(AchievementType t)
    {
        return mAchievementList[t].mCollectionLevel;
    }

    public void SetAchievementCollectionState(AchievementData data, int state)
    {
        mAchievementList[data.mType].mCollectionLevel = state;
    }

    public int GetProgressForAchievement(AchievementType t)
    {
        return mAchievementList[t].mProgress;
    }

    /// <summary>
    /// Adds a finished game's counters from LevelManager to the types nothing else feeds.
    /// </summary>
    public void UpdateProgress()
    {
        LevelManager level = LevelManager.instance;
        mAchievementList[AchievementType.COIN_PICKUP].mProgress += level.goldCoinsEarned;
        mAchievementList[AchievementType.LEVELS_PASSED].mProgress += level.curLevel - 1;
        mAchievementList[AchievementType.TILES_PASSED].mProgress += level.tilesPassed;
        mAchievementList[AchievementType.GHOST_KILLED].mProgress += level.ghostKilled;
        mAchievementList[AchievementType.KEY_PICKED].mProgress += level.keysPickedUp;
        // The death that ended the game, and one before each revive.
        mAchievementList[AchievementType.DEATH_COUNT].mProgress += 1 + level.gameData.maxRetries - level.GetReviveRetries();
        mAchievementList[AchievementType.FOREST_PASSED].mProgress += level.forestLevelPassed;
        mAchievementList[AchievementType.VOLCANO_PASSED].mProgress += level.volcanoLevelPassed;
        mAchievementList[AchievementType.ARTIC_PASSED].mProgress += level.articLevelPassed;
        mAchievementList[AchievementType.TEMPLE_PASSED].mProgress += level.templeLevelPassed;
        mAchievementList[AchievementType.BONUS_PASSED].mProgress += level.bonusLevelPassed;
        mAchievementList[AchievementType.PLAY_COUNT].mProgress = PlayerData.instance.playCount;
    }

    /// <summary>
    /// Raises the reached tiers, then refreshes the achievement rows. Those exist only in the main
    /// menu; elsewhere AchievementManager.instance is the destroyed menu one, equal to null.
    /// </summary>
    public void UpdateAchievements()
    {
        for (int i = 0; i < mDataList.Count; i++)
        {
            mDataList[i].CheckProgress();
        }

        if (AchievementManager.instance != null)
        {
            AchievementManager.instance.UpdateAchievementPanels();
        }
    }

    /// <summary>
    /// True when a reached tier is still unclaimed.
    /// </summary>
    public bool CheckForCompletedAchievement()
    {
        foreach (AchievementStateData state in mAchievementList.Values)
        {
            if (state.mCollectionLevel < state.mProgressLevel)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Empty until the save has been loaded or found to be a new game.
    /// </summary>
    public bool IsStillEmpty()
    {
        return !SaveDataManager.Instance.IsGameDataLoaded;
    }

    public string GetSaveGameData()
    {
        return JsonConvert.SerializeObject(new AchievementSaveData { mAchievements = mAchievementList });
    }

    public void LoadSaveGameData(int versionNumber, string dataString)
    {
        AchievementSaveData data = JsonConvert.DeserializeObject<AchievementSaveData>(dataString);
        mAchievementList = NewList();
        foreach (KeyValuePair<AchievementType, AchievementStateData> pair in data.mAchievements)
        {
            mAchievementList[pair.Key] = pair.Value;
        }
    }
}
