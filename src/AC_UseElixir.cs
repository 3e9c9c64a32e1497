using UnityEngine;
/// <summary>
/// AC_UseElixir.
/// This achievement tracks how many times a player has used an elixir.
/// </summary>
[CreateAssetMenu(fileName = "AC_UseElixir", menuName = "Achievements/Elixir Used", order = 1)]
public class AC_UseElixir : AchievementData {

    #region Overrides
    /// <summary>
    /// The requirement comes from the next tier to claim. Once none remain, the last tier is used.
    /// </summary>
    public override void UpdateDescription()
    {
        int currLevel = AchievementController.instance.GetAchievementCollectionState(this.mType);

        if (currLevel >= mInfoList.Count)
        {
            currLevel = mInfoList.Count - 1;
        }

        mDescription = string.Format("Use {0} elixirs", mInfoList[currLevel].mRequirements);
    }
    #endregion

}
