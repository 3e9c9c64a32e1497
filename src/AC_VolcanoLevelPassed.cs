/*
 * Achievement asset that sets its volcano-level description from the requirement of the first
 * unclaimed tier in mInfoList.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "AC_VolcanoLevelPassed", menuName = "Achievements/Volcano Passed", order = 1)]
public class AC_VolcanoLevelPassed : AchievementData {

    #region Overrides
    public override void UpdateDescription()
    {
        int currLevel = AchievementController.instance.GetAchievementCollectionState(this.mType);

        // A collection state at or beyond the tier count is held at the last index so the lookup
        // stays in range.
        if (currLevel >= mInfoList.Count)
        {
            currLevel = mInfoList.Count - 1;
        }

        mDescription = string.Format("Pass {0} volcano levels", mInfoList[currLevel].mRequirements);
    }

    #endregion
}
