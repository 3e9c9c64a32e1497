/*
 * Extends the level timer through LevelManager.ExtraTime each time its passive fires. It makes the
 * same call as CP_BoardClearExtension and differs in its menu entry, editor text and description.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "CP_ElixirTimeExtension", menuName = "CharacterPower/Gain More Elixir Time", order = 1)]
public class CP_ElixirTimeExtension : CharacterPowerScript {

    void OnEnable() {
        editorDescription = "Get more 'X' seconds extension when using elixir";
    }
    
    public override void ActivatePassive(CharacterID id) {
        LevelManager.instance.ExtraTime(myDictionary[CharacterDataHandler.instance.GetPowerLevel(id)]);
    }
    
    public override void UpdatePowerDescription(CharacterID id) {
        mPowerDescription = string.Format("Get {0} seconds extra on elixir use", myDictionary[CharacterDataHandler.instance.GetPowerLevel(id)]);
    }
}
