/*
 * Drives one character button in the selection grid. SetUpChar stores the CharacterData and paints
 * the avatar for its state: normal or fragment, locked or unlocked, and with or without enough
 * fragments. A click either selects the character through CharacterManager or spends fragments and
 * opens the unlock panel. CharacterManager creates these buttons, calls SetUpChar, then uses
 * RefreshPanel, the highlight methods and the getters as characters unlock or change. Most methods
 * read _myCharData, so SetUpChar must run before them.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;

public class CharAvatarScript : MonoBehaviour {

    /// <summary>
    /// Null until SetUpChar runs; CharacterManager.ChangeMainChar compares it by reference to find
    /// this button.
    /// </summary>
    private CharacterData _myCharData;

    public Image avatarImage;
    public Image powerImage;

    public Sprite highlightedSprite;
    public Sprite unhighlightedSprite;

    public Sprite lockedCharSprite;
    public Sprite unlockedCharSprite;

    public Sprite fragmentLockedCharSprite;
    public Sprite fragmentUnlockedCharSprite;

    public TextMeshProUGUI powerText;

    public FragmentCharInfoPanel fragmentInfoHolder;

    /// <summary>
    /// Applied to a locked fragment avatar once enough fragments are held; RefreshPanel clears it
    /// after unlock.
    /// </summary>
    public Material greyScaleMat;

    /// <summary>
    /// The listener is added here rather than in SetUpChar, so it is registered once however often
    /// SetUpChar runs.
    /// </summary>
    private void Start() {
        GetComponent<SCButton>().onClick.AddListener(() => { OnClickChar(); });
    }

    public void SetUpChar(CharacterData info) {
        // Resets the local transform after CharacterManager parents the new button, since
        // SetParent keeps the world transform by default and so alters local scale and position.
        transform.localScale = Vector3.one;
        transform.localPosition = Vector3.zero;
        avatarImage.sprite = info.mCharAvatar;

        _myCharData = info;
        
        if (info.mIsFragmentChar) {
            fragmentInfoHolder.UpdateAndShowFragmentInfo(_myCharData);
        } else {
            fragmentInfoHolder.gameObject.SetActive(false);
        }

        if (CharacterDataHandler.instance.IsCharUnlocked(_myCharData.mCharID)) {
            if (info.mIsFragmentChar) {
                avatarImage.color = Color.white;
                avatarImage.sprite = info.mCharAvatar;
                GetComponent<Image>().sprite = fragmentUnlockedCharSprite;
                // Power levels are zero-based, so a stored level 0 shows as 1.
                powerText.text = (CharacterDataHandler.instance.GetPowerLevel(info.mCharID) + 1).ToString();
                powerImage.sprite = unlockedCharSprite;
            } else {
                avatarImage.color = Color.white;
                GetComponent<Image>().sprite = unhighlightedSprite;
                powerText.text = (CharacterDataHandler.instance.GetPowerLevel(info.mCharID) + 1).ToString();
                powerImage.sprite = unlockedCharSprite;
            }
            
        } else {
            if (info.mIsFragmentChar) {
                int fragmentCount = PlayerData.instance.GetFragmentCount(_myCharData.mFragmentID);
                int requiredFragment = CharacterDataHandler.instance.GetFragmentUnlockRequirement(_myCharData);
                
                // With too few fragments the avatar is a black silhouette; with enough, e.g. 5 of
                // 5, it stays white but renders through the greyscale material.
                if (fragmentCount < requiredFragment) {
                    avatarImage.color = Color.black;
                    powerText.text = string.Empty;
                    powerImage.sprite = lockedCharSprite;
                    GetComponent<Image>().sprite = fragmentLockedCharSprite;
                } else {
                    avatarImage.color = Color.white;
                    powerText.text = string.Empty;
                    powerImage.sprite = lockedCharSprite;
                    GetComponent<Image>().sprite = fragmentLockedCharSprite;
                    avatarImage.material = greyScaleMat;
                }
            } else {
                // Locked normal characters are blacked out, and the background sprite is left as
                // it was.
                avatarImage.color = Color.black;
                powerText.text = string.Empty;
                powerImage.sprite = lockedCharSprite;
            }
        }   
    }

    #region Char Button

    public void OnClickChar() {

        if (_myCharData.mIsFragmentChar) {
            int remainingFragment = PlayerData.instance.GetFragmentCount(_myCharData.mFragmentID);
            int requiredFragment = CharacterDataHandler.instance.GetFragmentUnlockRequirement(_myCharData);

            if (CharacterDataHandler.instance.IsCharUnlocked(_myCharData.mCharID)) {
                // An unlocked fragment character with enough fragments spends them instead of
                // being selected: 7 held against 5 required stores 2, opens the unlock panel and
                // refreshes the info holder. With fewer, it is simply chosen.
                if (remainingFragment >= requiredFragment) {
                    remainingFragment -= requiredFragment;
                    FragmentUnlockUIPanel fragmentUnlockPanel = UIManager.instance.GetUIPanel(UIPanelType.FRAGMENT_UNLOCK) as FragmentUnlockUIPanel;
                    fragmentUnlockPanel.SetFragments(_myCharData);
                    UIManager.instance.OpenPanel(UIPanelType.FRAGMENT_UNLOCK);
                    PlayerData.instance.SetFragmentCount(_myCharData.mFragmentID, remainingFragment);
                    fragmentInfoHolder.UpdateAndShowFragmentInfo(_myCharData);
                } else {
                    SoundManager.instance.PlaySFX(AudioID.CLICK_02);
                    CharacterManager.instance.ChangeMainChar(_myCharData, this);
                }
            } else {
                if (remainingFragment >= requiredFragment) {
                    // CharacterManager rebuilds fragmentCharUnlocked from the unlocked avatars, so
                    // zero here marks the first fragment character bought.
                    if (CharacterManager.instance.fragmentCharUnlocked <= 0) {
                        AnalyticsManager.instance.FirstFragmentCharPurchase(PlayerData.instance.playCount);
                    }
                    
                    remainingFragment -= requiredFragment;
                    FragmentUnlockUIPanel fragmentUnlockPanel = UIManager.instance.GetUIPanel(UIPanelType.FRAGMENT_UNLOCK) as FragmentUnlockUIPanel;
                    fragmentUnlockPanel.SetFragments(_myCharData);
                    UIManager.instance.OpenPanel(UIPanelType.FRAGMENT_UNLOCK);
                    PlayerData.instance.SetFragmentCount(_myCharData.mFragmentID, remainingFragment);
                    fragmentInfoHolder.UpdateAndShowFragmentInfo(_myCharData);
                } else {
                    SoundManager.instance.PlaySFX(AudioID.MISS_CLICK);
                }
            }
        } else {
            if (CharacterDataHandler.instance.IsCharUnlocked(_myCharData.mCharID)) {
                SoundManager.instance.PlaySFX(AudioID.CLICK_02);
                CharacterManager.instance.ChangeMainChar(_myCharData, this);
            } else {
                SoundManager.instance.PlaySFX(AudioID.MISS_CLICK);
            }
        }
    }
    #endregion

    /// <summary>
    /// Lets CharacterManager.ChangeMainToRandomChar select this button's character without handling
    /// its data.
    /// </summary>
    public void ChangeToThisChar() {
        CharacterManager.instance.ChangeMainChar(_myCharData, this);
    }

    public void HighlightAvatarButton() {
        GetComponent<Image>().sprite = highlightedSprite;
    }

    /// <summary>
    /// Fragment avatars fall back to the fragment background and others to the plain one, whatever
    /// sprite SetUpChar chose.
    /// </summary>
    public void UnhighlightAvatarButton() {
        if (_myCharData.mIsFragmentChar) {
            GetComponent<Image>().sprite = fragmentUnlockedCharSprite;
        } else {
            GetComponent<Image>().sprite = unhighlightedSprite;
        }
    }

    /// <summary>
    /// Updates only the info holder, power text and material; colours and sprites stay as SetUpChar
    /// left them, so RefreshCharAvatars calls SetUpChar again for a newly unlocked character.
    /// </summary>
    public void RefreshPanel() {
        
        if (_myCharData.mIsFragmentChar) {
            fragmentInfoHolder.UpdateAndShowFragmentInfo(_myCharData);
        } else {
            fragmentInfoHolder.gameObject.SetActive(false);
        }
        
        if (CharacterDataHandler.instance.IsCharUnlocked(_myCharData.mCharID)) {
            powerText.text = (CharacterDataHandler.instance.GetPowerLevel(_myCharData.mCharID) + 1).ToString();
            // Dropping the material removes the greyscale look given to a fragment character that
            // had enough fragments.
            avatarImage.material = null;
        } else {
            powerText.text = string.Empty;
        }
    }

    public CharacterID GetCharID() {
        return _myCharData.mCharID;
    }

    public CharacterSortID GetSortID() {
        return _myCharData.mSortID;
    }

    public bool IsFragmentChar() {
        return _myCharData.mIsFragmentChar;
    }

    public CharacterData GetCharData() {
        return _myCharData;
    }
}
