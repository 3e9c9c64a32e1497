using UnityEngine;
/// <summary>
/// AC_ArticLevelPassed.
/// This achievement tracks how many artic levels a player has passed.
/// </summary>
[CreateAssetMenu(fileName = "AC_ArticLevelPassed", menuName = "Achievements/Artic Passed", order = 1)]
public class AC_ArticLevelPassed : AchievementData {

    #region Overrides
    /// <summary>
    /// Shows the next unclaimed tier's requirement. After every tier is claimed, it stays on the
    /// final tier's text.
    /// </summary>
    public override void UpdateDescription()
    {
        int currLevel = AchievementController.instance.GetAchievementCollectionState(this.mType);

        if (currLevel >= mInfoList.Count)
        {
            currLevel = mInfoList.Count - 1;
        }

        mDescription = string.Format("Pass {0} artic levels", mInfoList[currLevel].mRequirements);
    }

    #endregion
}
