using UnityEngine;
/// <summary>
/// AC_TilesPass.
/// This achievement tracks how many tiles a player has passed over.
/// </summary>
[CreateAssetMenu(fileName = "AC_TilesPassed", menuName = "Achievements/Tiles Passed", order = 1)]
public class AC_TilesPass : AchievementData {

    #region Overrides
    /// <summary>
    /// Claiming a tier advances this text. The clamp holds it at the final tier after the last
    /// claim.
    /// </summary>
    public override void UpdateDescription()
    {
        int currLevel = AchievementController.instance.GetAchievementCollectionState(this.mType);

        if (currLevel >= mInfoList.Count)
        {
            currLevel = mInfoList.Count - 1;
        }

        mDescription = string.Format("Travel over {0} tiles", mInfoList[currLevel].mRequirements);
    }
    #endregion
}
