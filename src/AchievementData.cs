/*
 * Base for achievement assets, each holding an ordered tier list driven by two counters kept in
 * AchievementController: the tier reached and the tier claimed. CheckProgress advances the reached
 * counter while the stored progress meets the next tier's requirement, reporting each tier to
 * GameAgent as it goes. The claimed counter steers rewards, requirement text and completion.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class AchievementData : ScriptableObject {
	[HideInInspector]
	public string mDescription;

    public string mTitle;
    public AchievementType mType;
    [SerializeField]
    public List<AchievementInfos> mInfoList = new List<AchievementInfos>();

    #region Virtuals
    public virtual void InitializeAchievements()
    {
        UpdateDescription();
    }

    public abstract void UpdateDescription();
    #endregion

    #region Functions
    public void CheckProgress()
    {
        // Caps the loop at 100 advances so it cannot spin forever.
        int passesLeft = 100;

        while(true)
        {
            passesLeft--;

            int level = AchievementController.instance.GetAchievementLevel(mType);

            // Example: requirements 10, 50, 100 with progress 60 and level 0 advance to level 1,
            // then 2, then stop since 60 is below 100.
            if (CheckAchievement(level))
            {
                // Reports index level before the increment, since that is the tier just
                // reached.
                GameAgent.Instance.reportAchievement(mInfoList[level].mAchievementGPSID, 1, achievementCallback);

                level++;

                AchievementController.instance.SetAchievementLevel(mType, level);
            }
            else
            {
                break;
            }

            if(passesLeft <= 0)
            {
                break;
            }
        }
    }

    public bool CheckProgress(int level)
    {
        if(AchievementController.instance.GetProgressForAchievement(mType) >= mInfoList[level].mRequirements)
        {
            return true;
        }

        return false;
    }

    public bool CheckAchievement(int level)
    {
        // Tiers past the end count as not met, which also keeps CheckProgress(level) from indexing
        // out of range.
        if (level >= mInfoList.Count)
            return false;

        return CheckProgress(level);
    }

    public void CollectRewards()
    {
        // Pays the gold of the tier at the claimed counter; the caller advances that counter
        // afterwards.
        int collectionState = AchievementController.instance.GetAchievementCollectionState(mType);
        PlayerData.instance.playerGold += mInfoList[collectionState].mGoldRewards;
    }

    public int GetRequirement()
    {
        int collectionState = AchievementController.instance.GetAchievementCollectionState(mType);
        if(collectionState >= mInfoList.Count) {
            collectionState = mInfoList.Count - 1;
        }
        return mInfoList[collectionState].mRequirements;
    }

    public float GetRewards()
    {
        int collectionState = AchievementController.instance.GetAchievementCollectionState(mType);
        if (collectionState >= mInfoList.Count) {
            collectionState = mInfoList.Count - 1;
        }
        return mInfoList[collectionState].mGoldRewards;
    }

    public bool FullyCompletedAchievement()
    {
        int collectionState = AchievementController.instance.GetAchievementCollectionState(mType);

        // Completed only once every tier has been claimed, not merely reached.
        if(collectionState >= mInfoList.Count)
        {
            return true;
        }

        return false;
    }

    public float GetCurrentProgress()
    {
        return AchievementController.instance.GetProgressForAchievement(mType);
    }

    #endregion

    #region Callbacks
    protected virtual void achievementCallback(GSCode code, string msg)
    {

    }
    #endregion
}

/// <summary>
/// One tier: the progress it needs, the gold it pays and the ID reported when it is reached.
/// </summary>
[System.Serializable]
public class AchievementInfos
{
    public int mRequirements;
    public int mGoldRewards;
    public string mAchievementGPSID;
}
