using UnityEngine;
/// <summary>
/// AC_DeathCounter.
/// This achievement tracks how many times a player has died.
/// </summary>
[CreateAssetMenu(fileName = "AC_DeathCounter", menuName = "Achievements/Death Counter", order = 1)]
public class AC_DeathCounter : AchievementData
{
    #region Overrides
    /// <summary>
    /// Built from the first unclaimed tier's requirement. It falls back to the last tier once every
    /// tier is claimed.
    /// </summary>
    public override void UpdateDescription()
    {
        int currLevel = AchievementController.instance.GetAchievementCollectionState(this.mType);

        if (currLevel >= mInfoList.Count)
        {
            currLevel = mInfoList.Count - 1;
        }

        mDescription = string.Format("Died {0} times", mInfoList[currLevel].mRequirements);
    }

    #endregion
}
