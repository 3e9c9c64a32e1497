/*
 * Adds points straight to LevelManager.curScore each time its passive fires, using the
 * myDictionary value for the character's power level.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "CP_CoinToScore", menuName = "CharacterPower/Gain Score For Coin", order = 1)]
public class CP_CoinToScore : CharacterPowerScript {

    void OnEnable() {
        editorDescription = "Get 'X' points for each coin collected";
    }
    
    public override void ActivatePassive(CharacterID id) {
        // CeilToInt rounds any fraction up, so a stored 2.5 adds 3 points.
        LevelManager.instance.curScore += Mathf.CeilToInt(myDictionary[CharacterDataHandler.instance.GetPowerLevel(id)]);
    }

    public override void UpdatePowerDescription(CharacterID id) {
        mPowerDescription = string.Format("Get {0} points for each coin collected", myDictionary[CharacterDataHandler.instance.GetPowerLevel(id)]);
    }
}
