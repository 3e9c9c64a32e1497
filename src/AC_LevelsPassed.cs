using UnityEngine;
/// <summary>
/// AC_LevelsPassed.
/// This achievement tracks how many levels a player has passed.
/// </summary>
[CreateAssetMenu(fileName = "AC_LevelCleared", menuName = "Achievements/Level Cleared", order = 1)]
public class AC_LevelsPassed : AchievementData {
    #region Overrides
    /// <summary>
    /// Picks the requirement at the collection state, clamped to the last entry once every tier is
    /// done.
    /// </summary>
    public override void UpdateDescription()
    {
        int currLevel = AchievementController.instance.GetAchievementCollectionState(this.mType);

        if (currLevel >= mInfoList.Count)
        {
            currLevel = mInfoList.Count - 1;
        }

        mDescription = string.Format("Pass {0} levels", mInfoList[currLevel].mRequirements);
    }
    #endregion
}
