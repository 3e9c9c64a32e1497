using UnityEngine;
/// <summary>
/// AC_ForestLevelPassed.
/// This achievement tracks how many Forest levels a player has passed.
/// </summary>
[CreateAssetMenu(fileName = "AC_ForestLevelPassed", menuName = "Achievements/Forest Passed", order = 1)]
public class AC_ForestLevelPassed : AchievementData {

    #region Overrides
    /// <summary>
    /// The description tracks claims rather than progress. The clamp keeps the index in range after
    /// the final claim.
    /// </summary>
    public override void UpdateDescription()
    {
        int currLevel = AchievementController.instance.GetAchievementCollectionState(this.mType);

        if (currLevel >= mInfoList.Count)
        {
            currLevel = mInfoList.Count - 1;
        }

        mDescription = string.Format("Pass {0} forest levels", mInfoList[currLevel].mRequirements);
    }
    #endregion
}
