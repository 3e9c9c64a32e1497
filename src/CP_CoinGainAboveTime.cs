/*
 * Hands LevelManager.CheckTimeRemainingAndScore a percentage threshold when its passive fires,
 * looked up in myDictionary by the character's power level. CharacterManager.ActivatePowerUp calls
 * ActivatePassive only when the main character's power type matches the trigger.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "CP_GainCoinAboveTime", menuName = "CharacterPower/Gain Coin Above Time", order = 1)]
public class CP_CoinGainAboveTime : CharacterPowerScript {
    
     void OnEnable() {
        editorDescription = "Get a coin everytime you clear a level above 'X%' time remaining";
    }
    
    public override void ActivatePassive(CharacterID id) {
        LevelManager.instance.CheckTimeRemainingAndScore(myDictionary[CharacterDataHandler.instance.GetPowerLevel(id)]);
    }

    public override void UpdatePowerDescription(CharacterID id) {
        mPowerDescription = string.Format("Get a coins when you clear with more than {0}% time remaining", myDictionary[CharacterDataHandler.instance.GetPowerLevel(id)]);
    }
}
