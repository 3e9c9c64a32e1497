/*
 * Character power that adds a flat number of points to the current score each time it is
 * activated.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "CP_KillGhostForPoint", menuName = "CharacterPower/Kill Ghost For Point", order = 1)]
public class CP_KillGhostForPoint : CharacterPowerScript {

    private void OnEnable()
    {
        editorDescription = "Get 'X' point everytime you kill a ghost";
    }

    public override void ActivatePassive(CharacterID id)
    {
        // The int cast drops the fraction of the float table value, so 2.9 adds 2.
        LevelManager.instance.curScore += (int)myDictionary[CharacterDataHandler.instance.GetPowerLevel(id)];
    }

    public override void UpdatePowerDescription(CharacterID id)
    {
        mPowerDescription = string.Format("Get {0} point when you kill a ghost", myDictionary[CharacterDataHandler.instance.GetPowerLevel(id)]);
    }
}
