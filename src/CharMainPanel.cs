/*
 * Fills the large character panel for one CharacterData with its name, avatar, power description
 * and a row of stars for the power level.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class CharMainPanel : MonoBehaviour {
    public Image charSprite;
    public TextMeshProUGUI nameText;
    public List<Image> starImageList = new List<Image>();
    public Sprite litStarSprite;
    public Sprite unlitStarSprite;
    public TextMeshProUGUI powerText; 

    public void SetUpMainPanel(CharacterData info) {
        // Refreshes the description first, so the text copied below matches the current power
        // level.
        info.mCharPower.UpdatePowerDescription(info.mCharID);
        nameText.text = info.mCharName;
        charSprite.sprite = info.mCharAvatar;
        powerText.text = info.mCharPower.mPowerDescription;
        
        if (info.mIsFragmentChar) {
            int powerLevel = CharacterDataHandler.instance.GetPowerLevel(info.mCharID) + 1;
            // Fragment characters get an extra line built from the one-based level: stored level 1
            // reads as skipping 2 levels and adding 2000.
            powerText.text += string.Format("\n<color=#FFEF95FF>Skips {0} levels and adds {1} to your score", powerLevel, powerLevel* 1000);
        }
        
        int pLevel = CharacterDataHandler.instance.GetPowerLevel(info.mCharID);
        for (int i = 0; i < starImageList.Count; i++) {
            // Stars light for indices up to the zero-based level, so level 2 lights the first
            // three.
            if (pLevel >= i) {
                starImageList[i].sprite = litStarSprite;
            } else {
                starImageList[i].sprite = unlitStarSprite;
            }
        }
    }
}
