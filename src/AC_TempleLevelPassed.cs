/*
 * Achievement asset whose description asks for the temple-level count of the next tier still to be
 * claimed.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "AC_TempleLevelPassed", menuName = "Achievements/Temple Passed", order = 1)]
public class AC_TempleLevelPassed : AchievementData {

    #region Overrides
    public override void UpdateDescription()
    {
        int currLevel = AchievementController.instance.GetAchievementCollectionState(this.mType);

        // With 3 tiers and a collection state of 3, index 2 is used.
        if (currLevel >= mInfoList.Count)
        {
            currLevel = mInfoList.Count - 1;
        }

        mDescription = string.Format("Pass {0} temple levels", mInfoList[currLevel].mRequirements);
    }

    #endregion
}
