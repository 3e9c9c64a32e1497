/*
 * Achievement asset that words its bonus-level description from the requirement of the next tier
 * still to claim.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "AC_BonusLevelPassed", menuName = "Achievements/Bonus Passed", order = 1)]
public class AC_BonusLevelPassed : AchievementData {

    #region Overrides
    public override void UpdateDescription()
    {
        int currLevel = AchievementController.instance.GetAchievementCollectionState(this.mType);

        // Once every tier is claimed, the last tier's requirement is shown instead.
        if (currLevel >= mInfoList.Count)
        {
            currLevel = mInfoList.Count - 1;
        }

        mDescription = string.Format("Pass {0} bonus levels", mInfoList[currLevel].mRequirements);
    }

    #endregion
}
