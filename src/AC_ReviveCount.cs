using UnityEngine;
/// <summary>
/// AC_ReviveCount.
/// This achievement tracks how many times a player has revived.
/// </summary>
[CreateAssetMenu(fileName = "AC_ReviveCount", menuName = "Achievements/Revive Counter", order = 1)]
public class AC_ReviveCount : AchievementData {

    #region Overrides
    /// <summary>
    /// The index is the claimed-tier count, capped at the last entry so a finished achievement
    /// still has text.
    /// </summary>
    public override void UpdateDescription()
    {
        int currLevel = AchievementController.instance.GetAchievementCollectionState(this.mType);

        if (currLevel >= mInfoList.Count)
        {
            currLevel = mInfoList.Count - 1;
        }

        mDescription = string.Format("Revived {0} times", mInfoList[currLevel].mRequirements);
    }
    #endregion
}
