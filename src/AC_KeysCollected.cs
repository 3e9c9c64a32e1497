using UnityEngine;
/// <summary>
/// AC_KeysCollected.
/// This achievement tracks how many keys has a player collected.
/// </summary>
[CreateAssetMenu(fileName = "AC_KeysCollected", menuName = "Achievements/Keys Picked Up", order = 1)]
public class AC_KeysCollected : AchievementData {
    #region Overrides
    /// <summary>
    /// Text follows the next tier to claim. When all tiers are claimed, the final requirement is
    /// repeated.
    /// </summary>
    public override void UpdateDescription()
    {
        int currLevel = AchievementController.instance.GetAchievementCollectionState(this.mType);

        if (currLevel >= mInfoList.Count)
        {
            currLevel = mInfoList.Count - 1;
        }

        mDescription = string.Format("Collect {0} keys", mInfoList[currLevel].mRequirements);
    }
    #endregion
}
