/*
 * Character power that raises the current score by a percentage taken from its per-level table.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "CP_IncreaseEndScore", menuName = "CharacterPower/Gain more score at end", order = 1)]
public class CP_IncreaseEndScore : CharacterPowerScript {
    
    private void OnEnable()
    {
        editorDescription = "Get 'X'% more score at end";
    }

    public override void ActivatePassive(CharacterID id)
    {
        // Float percentage as in the gold power: a score of 250 at a value of 20 gives 50.0 for
        // Helper.RoundUp to add.
        LevelManager.instance.curScore += Helper.RoundUp(LevelManager.instance.curScore * (myDictionary[CharacterDataHandler.instance.GetPowerLevel(id)] / 100));
    }

    public override void UpdatePowerDescription(CharacterID id)
    {
        mPowerDescription = string.Format("Get {0} % more score at the end", myDictionary[CharacterDataHandler.instance.GetPowerLevel(id)]);
    }
}
