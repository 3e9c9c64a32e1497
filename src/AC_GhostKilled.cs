using UnityEngine;
/// <summary>
/// AC_GhostKilled.
/// This achievement tracks how many ghosts a player has killed.
/// </summary>
[CreateAssetMenu(fileName = "AC_GhostKilled", menuName = "Achievements/Ghost Killed", order = 1)]
public class AC_GhostKilled : AchievementData {
    #region Overrides
    /// <summary>
    /// Displays the requirement for the tier currently being worked toward. Past the end, it shows
    /// the last tier.
    /// </summary>
    public override void UpdateDescription()
    {
        int currLevel = AchievementController.instance.GetAchievementCollectionState(this.mType);

        if(currLevel >= mInfoList.Count)
        {
            currLevel = mInfoList.Count - 1;
        }

        mDescription = string.Format("Kill {0} ghosts", mInfoList[currLevel].mRequirements);
    }
    #endregion
}
