/*
 * Character power that hands its per-level table value to PlayerController.TravelPathToScore; its
 * description presents the value as points per tile travelled.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "CP_PathToScore", menuName = "CharacterPower/Convert Path To Score", order = 1)]
public class CP_PathToScore : CharacterPowerScript {
    
    private void OnEnable()
    {
        editorDescription = "Converts each tiles travels to 'X' points";
    }

    public override void ActivatePassive(CharacterID id)
    {
        PlayerController.instance.TravelPathToScore(myDictionary[CharacterDataHandler.instance.GetPowerLevel(id)]);
    }

    public override void UpdatePowerDescription(CharacterID id)
    {
        mPowerDescription = string.Format("Get {0} points for each tile travelled", myDictionary[CharacterDataHandler.instance.GetPowerLevel(id)]);
    }
}
