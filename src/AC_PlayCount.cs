using UnityEngine;
/// <summary>
/// AC_PlayCount.
/// This achievement tracks how many times a player has played the game.
/// </summary>
[CreateAssetMenu(fileName = "AC_PlayCount", menuName = "Achievements/Play Count", order = 1)]
public class AC_PlayCount : AchievementData {

    #region Overrides
    /// <summary>
    /// After all tiers are claimed, the description keeps showing the last tier's requirement
    /// instead of advancing.
    /// </summary>
    public override void UpdateDescription()
    {
        int currLevel = AchievementController.instance.GetAchievementCollectionState(this.mType);

        if (currLevel >= mInfoList.Count)
        {
            currLevel = mInfoList.Count - 1;
        }

        mDescription = string.Format("Play {0} times", mInfoList[currLevel].mRequirements);
    }
    #endregion
}
