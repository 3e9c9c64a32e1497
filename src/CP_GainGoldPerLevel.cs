/*
 * Character power that grants one gold whenever the current level number is a multiple of its
 * per-level table value.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "CP_GainGoldPerLevel", menuName = "CharacterPower/Per Level Gold Gain", order = 1)]
public class CP_GainGoldPerLevel : CharacterPowerScript {

    private void OnEnable()
    {
        editorDescription = "Get 1 gold every 'X' levels";
    }

    public override void ActivatePassive(CharacterID id)
    {
        // The modulo runs in floating point: with a value of 5, level 10 leaves 0 and pays, while
        // level 12 leaves 2 and does not.
        if (LevelManager.instance.curLevel % myDictionary[CharacterDataHandler.instance.GetPowerLevel(id)] == 0)
        {
            LevelManager.instance.goldCoinsEarned += 1;
        }
    }

    public override void UpdatePowerDescription(CharacterID id)
    {
        mPowerDescription = string.Format("Get 1 gold every {0} level", myDictionary[CharacterDataHandler.instance.GetPowerLevel(id)]);
    }
}
