/*
 * Character power that hands its per-level table value to NodeManager.IncreaseBonusStageGold. Its
 * description presents that value to players as a percentage increase in bonus-stage gold spawns.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "CP_MoreBonusGold", menuName = "CharacterPower/Bonus Stage Gold Increase", order = 1)]
public class CP_MoreBonusGold : CharacterPowerScript {
    
    private void OnEnable()
    {
        editorDescription = "Increases the spawn rate of gold at bonus stages by 'X%'";
    }

    public override void ActivatePassive(CharacterID id)
    {
        NodeManager.instance.IncreaseBonusStageGold(myDictionary[CharacterDataHandler.instance.GetPowerLevel(id)]);
    }

    public override void UpdatePowerDescription(CharacterID id)
    {
        mPowerDescription = string.Format("Increase bonus stage gold spawn by {0}%", myDictionary[CharacterDataHandler.instance.GetPowerLevel(id)]);
    }
}
