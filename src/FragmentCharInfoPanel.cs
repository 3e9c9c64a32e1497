/*
 * Fills a character's fragment display from the stored fragment count and the unlock requirement.
 * A maxed character shows "MAX" with a full bar. Otherwise it shows "count/required" and a
 * proportional fill. It swaps to a flashing "get" bar once the requirement is met.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class FragmentCharInfoPanel : MonoBehaviour {
    public TextMeshProUGUI fragmentText;
    public Image fragmentFillBar;
    public Image fragmentIcon;
    public Image fragmentGetBar;
    public GameObject fragmentBar;
    public Color gotFlashColor;
    public Color noFlashColor;

    public void UpdateAndShowFragmentInfo(CharacterData data) {
        int fragmentCount = PlayerData.instance.GetFragmentCount (data.mFragmentID);
        int fragmentUnlockReq = CharacterDataHandler.instance.GetFragmentUnlockRequirement (data);

        // When the character is at max level, the count is ignored and the bar is always full.
        if(CharacterDataHandler.instance.IsCharMaxedLevel(data.mCharID)) {
            fragmentText.text = "MAX";
            fragmentFillBar.fillAmount = 1;
            fragmentIcon.sprite = data.mFragmentIconSprite;
            fragmentGetBar.gameObject.SetActive (false);
            fragmentBar.gameObject.SetActive (true);
            // DOKill stops any flash loop started by an earlier call, and the colour is reset so
            // no mid-flash tint remains.
            fragmentGetBar.DOKill (false);
            fragmentGetBar.color = noFlashColor;
        } else {
            fragmentText.text = fragmentCount.ToString () + "/" + fragmentUnlockReq.ToString ();
            // The fill is count/required clamped to 0–1: 3 of 10 gives 0.3, and 12 of 10 gives 1.
            fragmentFillBar.fillAmount = Mathf.Lerp (0f, 1f, (float)fragmentCount / (float)fragmentUnlockReq);
            fragmentIcon.sprite = data.mFragmentIconSprite;
            if (fragmentCount >= fragmentUnlockReq) {
                fragmentGetBar.gameObject.SetActive (true);
                fragmentBar.gameObject.SetActive (false);
                fragmentGetBar.DOKill (false);
                fragmentGetBar.color = noFlashColor;
                // With -1 loops and Yoyo, the bar flashes between the two colours every 0.5 until
                // a later call kills it.
                fragmentGetBar.DOColor (gotFlashColor, 0.5f).SetLoops (-1, LoopType.Yoyo);
            } else {
                fragmentGetBar.gameObject.SetActive (false);
                fragmentBar.gameObject.SetActive (true);
                fragmentGetBar.DOKill (false);
                fragmentGetBar.color = noFlashColor;
            }
        }
    }
}
