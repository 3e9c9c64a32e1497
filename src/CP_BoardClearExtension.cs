/*
 * Adds extra time to the current level through LevelManager.ExtraTime when its passive fires. The
 * seconds come from myDictionary at the character's power level, and the same lookup fills the
 * shown description.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "CP_BoardClearExtension", menuName = "CharacterPower/Gain More Time On Clear", order = 1)]
public class CP_BoardClearExtension : CharacterPowerScript {

    void OnEnable() {
        editorDescription = "Get more 'X' seconds extension when level cleared";
    }
    
    public override void ActivatePassive(CharacterID id) {
        LevelManager.instance.ExtraTime(myDictionary[CharacterDataHandler.instance.GetPowerLevel(id)]);
    }

    public override void UpdatePowerDescription(CharacterID id) {
        mPowerDescription = string.Format("Get {0} seconds extra on level clear", myDictionary[CharacterDataHandler.instance.GetPowerLevel(id)]);
    }
}
