using UnityEngine;
/// <summary>
/// AC_WatchAd.
/// This achievement tracks how many times a player has watched an Ad.
/// </summary>
[CreateAssetMenu(fileName = "AC_WatchAd", menuName = "Achievements/Watch Ad", order = 1)]
public class AC_WatchAd : AchievementData {
    #region Overrides
    /// <summary>
    /// Tracks the claimed-tier count, not the reached level, and clamps to the final tier once
    /// complete.
    /// </summary>
    public override void UpdateDescription()
    {
        int currLevel = AchievementController.instance.GetAchievementCollectionState(this.mType);

        if (currLevel >= mInfoList.Count)
        {
            currLevel = mInfoList.Count - 1;
        }

        mDescription = string.Format("Watched {0} Ads", mInfoList[currLevel].mRequirements);
    }
    #endregion
}
