/*
 * Character power that passes its per-level table value to LevelManager.IncreaseMaxTime; its
 * description presents that value as seconds of extra game time.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "CP_MaxTime", menuName = "CharacterPower/Increase Max Time", order = 1)]
public class CP_MaxTime : CharacterPowerScript {
    
    private void OnEnable()
    {
        editorDescription = "Increases the max game time by 'X'";
    }

    public override void ActivatePassive(CharacterID id)
    {
        LevelManager.instance.IncreaseMaxTime(myDictionary[CharacterDataHandler.instance.GetPowerLevel(id)]);
    }

    public override void UpdatePowerDescription(CharacterID id)
    {
        mPowerDescription = string.Format("Increase game time by {0} seconds", myDictionary[CharacterDataHandler.instance.GetPowerLevel(id)]);
    }
}
