/*
 * Achievement asset that phrases its description as a count of owned characters, using the
 * requirement of the next unclaimed tier.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "AC_CharacterUnlocked", menuName = "Achievements/Char Unlocked", order = 1)]
public class AC_CharacterUnlocked : AchievementData {

    #region Overrides
    public override void UpdateDescription()
    {
        int currLevel = AchievementController.instance.GetAchievementCollectionState(this.mType);

        // Past the last tier, the final tier's number is kept.
        if (currLevel >= mInfoList.Count)
        {
            currLevel = mInfoList.Count - 1;
        }

        mDescription = string.Format("Own {0} characters", mInfoList[currLevel].mRequirements);
    }

    #endregion

}
