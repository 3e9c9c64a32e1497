/*
 * Character power that, when triggered, raises this run's gold by a percentage read from its
 * per-level table.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "CP_EndGoldIncrease", menuName = "CharacterPower/Get More Gold At End", order = 1)]
public class CP_EndGoldIncrease : CharacterPowerScript {
    
    private void OnEnable()
    {
        editorDescription = "Get increased gold at end based on 'X%'";
    }

    public override void ActivatePassive(CharacterID id)
    {
        // The table value is a float, so /100 is not integer division: 37 gold at a value of 10
        // gives 3.7, which is passed to Helper.RoundUp and the result added.
        LevelManager.instance.goldCoinsEarned += Helper.RoundUp(LevelManager.instance.goldCoinsEarned * (myDictionary[CharacterDataHandler.instance.GetPowerLevel(id)] / 100));
    }

    public override void UpdatePowerDescription(CharacterID id)
    {
        mPowerDescription = string.Format("Get {0}% more gold at the end", myDictionary[CharacterDataHandler.instance.GetPowerLevel(id)]);
    }
}
