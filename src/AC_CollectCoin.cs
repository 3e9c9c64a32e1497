using UnityEngine;

/// <summary>
/// AC_CollectCoin.
/// This achievement tracks how many coins a player has collected.
/// </summary>
[CreateAssetMenu(fileName = "AC_CollectCoin", menuName = "Achievements/Collect Coin", order = 1)]
public class AC_CollectCoin : AchievementData {

    #region Overrides
    /// <summary>
    /// Uses the collection state, not the reached level, so the text changes only when a reward is
    /// claimed.
    /// </summary>
    public override void UpdateDescription()
    {
        int currLevel = AchievementController.instance.GetAchievementCollectionState(this.mType);

        if (currLevel >= mInfoList.Count)
        {
            currLevel = mInfoList.Count - 1;
        }

        mDescription = string.Format("Collect {0} coins", mInfoList[currLevel].mRequirements);
    }

    #endregion
}
