/*
 * Keeps a single persistent registry of characters. It builds one avatar button per CharacterData
 * in the character panel, tracks the main character, and runs that character's power when a
 * matching trigger fires. LoadCharacters must run first: after a short delay it caches the main
 * panel, then creates the buttons one per frame and restores the last chosen character. Unlocked
 * normal buttons go first and unlocked fragment buttons after normalCharacters. Unlocks, upgrades
 * and random picks update the shared lists, the CharacterDataHandler counters and the hierarchy
 * order together.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using MovementEffects;

public class CharacterManager : MonoBehaviour {
    public static CharacterManager instance;

    public CharacterDataList charData;
    public GameObject charPanelPrefab;
    public int characterCost = 200;
    private CharacterData _mainCharData;
    private CharMainPanel _mainPanel;
    /// <summary>
    /// Every created button; _unlockedAvatars holds the subset for unlocked characters.
    /// </summary>
    private List<CharAvatarScript> _charAvatarList = new List<CharAvatarScript>();
    private List<CharAvatarScript> _unlockedAvatars = new List<CharAvatarScript>();

    private CharAvatarScript _currentChosenAvatar;

    /// <summary>
    /// Sibling slots reserved for normal characters: unlocked fragment buttons start at this index,
    /// and NoMoreCharacters compares the maxed count against it.
    /// </summary>
    [SerializeField]
    private int normalCharacters;

    /// <summary>
    /// Recomputed whenever unlocked buttons are reordered; GetRandomChar subtracts it from the
    /// unlock count to get normal characters only.
    /// </summary>
    [HideInInspector]
    public int fragmentCharUnlocked;
    
    private void Awake() {
        // A second copy in a later scene destroys itself, keeping the first instance and its
        // lists.
        if (instance == null) {
            instance = this;
            DontDestroyOnLoad(gameObject);
        } else {
            Destroy(gameObject);
        }
    }

    public void LoadCharacters() {
        // Clears both lists so a reload rebuilds them from scratch.
        _charAvatarList.Clear();
        _unlockedAvatars.Clear();
        Timing.RunCoroutine(DelayCharLoad());
    }

    IEnumerator<float> DelayCharLoad() {
        yield return Timing.WaitForSeconds(0.5f);
        // _mainPanel must be set before PopulateCharContent, because ChangeMainChar calls
        // SetUpMainPanel on it.
        _mainPanel = (UIManager.instance.GetUIPanel(UIPanelType.CHARACTER) as CharacterUIPanel).mainCharPanel;
        Timing.RunCoroutine(PopulateCharContent());
    }

    IEnumerator<float> PopulateCharContent() {
        int totalCharCount = charData.charDataList.Count;
        CharacterID mainPanelChar = PlayerPrefsHandler.GetLastChosenChar();
        for (int i = 0; i < totalCharCount; i++) {
            
            // Yields once per character, spreading instantiation over frames.
            yield return 0f;
            
            // Each power is initialized before any button or description reads it.
            charData.charDataList[i].mCharPower.InitializePower(charData.charDataList[i].mCharID);
            GameObject tempPanel = Instantiate(charPanelPrefab);
            tempPanel.transform.SetParent((UIManager.instance.GetUIPanel(UIPanelType.CHARACTER) as CharacterUIPanel).charContent.transform);
            CharAvatarScript charAvatar = tempPanel.GetComponent<CharAvatarScript>();
            _charAvatarList.Add(charAvatar);

            // Both branches set up the button; only unlocked ones are tracked for ordering and
            // random selection.
            if (CharacterDataHandler.instance.IsCharUnlocked(charData.charDataList[i].mCharID)) {
                charAvatar.SetUpChar(charData.charDataList[i]);
                _unlockedAvatars.Add(charAvatar);
            } else {
                charAvatar.SetUpChar(charData.charDataList[i]);
            }

            // The saved last choice is highlighted and shown in the main panel.
            if (charData.charDataList[i].mCharID == mainPanelChar) {
                _currentChosenAvatar = charAvatar;
                _currentChosenAvatar.HighlightAvatarButton();
                ChangeMainChar(charData.charDataList[i], _currentChosenAvatar);
                _mainCharData = charData.charDataList[i];
            }
        }

        // With no character-unlock progress yet, CAVE_BOY is unlocked and made main;
        // UnlockCharacter raises that progress by one.
        if (AchievementController.instance.GetProgressForAchievement(AchievementType.CHARACTER_UNLOCKED) <= 0) {
            UnlockCharacter(GetCharDataFromID(CharacterID.CAVE_BOY), true);
        }

        // false sorts before true, so normal buttons come first and fragment buttons last; moving
        // each to the last sibling in list order applies this to the panel.
        _charAvatarList.Sort((x, y) => x.IsFragmentChar().CompareTo(y.IsFragmentChar()));
        
        for (int i = 0; i < _charAvatarList.Count; i++) {
            _charAvatarList[i].transform.SetAsLastSibling();
        }

        // Unlocked buttons then move ahead of locked ones by sort ID: with normalCharacters 10,
        // unlocked normals take siblings 0, 1 and so on, and two unlocked fragment buttons take 10
        // and 11.
        _unlockedAvatars = _unlockedAvatars.OrderBy(cScript => cScript.GetSortID()).ToList();
        int unlockCount = 0;
        fragmentCharUnlocked = 0;

        for (int i = 0; i < _unlockedAvatars.Count; i++) {
            if (_unlockedAvatars[i].IsFragmentChar()) {
                _unlockedAvatars[i].transform.SetSiblingIndex(normalCharacters + fragmentCharUnlocked);
                fragmentCharUnlocked++;
            } else {
                _unlockedAvatars[i].transform.SetSiblingIndex(unlockCount);
                unlockCount++;
            }
        }

        
        
        CharacterUIPanel uiPanel = (UIManager.instance.GetUIPanel(UIPanelType.CHARACTER) as CharacterUIPanel);
        // Auto adjustment is switched off only after all sibling moves, then the panel closes.
        uiPanel.DisableAutoAdjustment();
        uiPanel.ClosePanel(null);
    }

    /// <summary>
    /// data must be the same instance one of the buttons holds; with no match, panelIndex stays -1
    /// and indexing the list throws.
    /// </summary>
    public void ChangeMainChar(CharacterData data) {
        if (_currentChosenAvatar != null) {
            _currentChosenAvatar.UnhighlightAvatarButton();
        }
      
        int panelIndex = -1;
        for (int i = 0; i < _charAvatarList.Count; i++) {
            if (_charAvatarList[i].GetCharData() == data) {
                panelIndex = i;
                break;
            }
        }

        _currentChosenAvatar = _charAvatarList[panelIndex];
        _currentChosenAvatar.HighlightAvatarButton();
        _mainCharData = data;
        _mainPanel.SetUpMainPanel(data);
        PlayerPrefsHandler.SetLastChosenChar(data.mCharID);
    }

    /// <summary>
    /// Used when the caller already has the button, so no search is needed. The choice is saved,
    /// and PopulateCharContent restores it on the next load.
    /// </summary>
    public void ChangeMainChar(CharacterData data, CharAvatarScript cAvatar) {
        if (_currentChosenAvatar != null) {
            _currentChosenAvatar.UnhighlightAvatarButton();
        }

        _currentChosenAvatar = cAvatar;
        _currentChosenAvatar.HighlightAvatarButton();
        _mainCharData = data;
        _mainPanel.SetUpMainPanel(data);
        PlayerPrefsHandler.SetLastChosenChar(data.mCharID);
    }

    /// <summary>
    /// A character with no power does nothing; otherwise the passive runs only when its power type
    /// equals the trigger.
    /// </summary>
    public void ActivatePowerUp(CharacterPowerTrigger trigger) {
        if (_mainCharData.mCharPower == null) {
            return;
        }
        if (_mainCharData.mCharPower.mPowerType == trigger) {
            _mainCharData.mCharPower.ActivatePassive(_mainCharData.mCharID);
        }
    }
    
    public void UpgradeCharacter(CharacterData data) {
        bool wasMaxed = CharacterDataHandler.instance.IsCharMaxedLevel(data.mCharID);
        int powerLevel = CharacterDataHandler.instance.GetPowerLevel(data.mCharID);
        powerLevel++;
        // The level cannot pass the last per-level entry: with 4 values, an upgrade at level 3
        // stays at 3.
        powerLevel = Mathf.Clamp(powerLevel, 0, data.mCharPower.perLevelValues.Count - 1);
        CharacterDataHandler.instance.SetPowerLevel(data.mCharID, powerLevel);
        data.mCharPower.UpdatePowerDescription(data.mCharID);

        // The maxed count grows only on the upgrade that reaches the cap. Fragment characters are
        // never counted.
        if (powerLevel == data.mCharPower.perLevelValues.Count - 1 && !wasMaxed && !data.mIsFragmentChar) {
            CharacterDataHandler.instance.mCharactersMaxed++;
        }
        
        // Redraws the panel for the current main character, which may differ from the upgraded
        // one.
        _mainPanel.SetUpMainPanel(_mainCharData);
    }

    /// <summary>
    /// The button for data must already exist: GetCharacterAvatar returns null when it does not,
    /// and RefreshPanel is called on the result.
    /// </summary>
    public void UnlockCharacter(CharacterData data, bool setAsMain = false) {
        data.mCharPower.InitializePower(data.mCharID);
        CharacterDataHandler.instance.UnlockCharacter(data.mCharID);
        
        CharAvatarScript charAvatar = GetCharacterAvatar(data.mCharID);
        charAvatar.RefreshPanel();
        
        // Counts every unlock, fragment characters included.
        CharacterDataHandler.instance.mCharactersUnlocked++;
        AchievementController.instance.mAchievementList[AchievementType.CHARACTER_UNLOCKED].mProgress++;
        AchievementController.instance.UpdateAchievements();

        // setAsMain first reorders the buttons and repaints this one, then selects it.
        if (setAsMain) {
            RefreshCharAvatars(data);
            ChangeMainChar(data, charAvatar);
        }
    }

    /// <summary>
    /// Returns false after upgrading an owned character and true after unlocking a new one. After
    /// an upgrade, reselecting the current main refreshes its panel and highlight.
    /// </summary>
    public bool CharacterAlreadyInPossession(CharacterData data) {
        if (CharacterDataHandler.instance.IsCharUnlocked(data.mCharID)) {
            UpgradeCharacter(data);
            ChangeMainChar(_mainCharData, _currentChosenAvatar);
            return false;
        }
        UnlockCharacter(data);
        return true;
    }

    public void RefreshCharAvatars(CharacterData data) {
        CharacterUIPanel uiPanel = UIManager.instance.GetUIPanel(UIPanelType.CHARACTER) as CharacterUIPanel;
        // Auto adjustment stays on only while buttons are refreshed and moved, and is switched off
        // again at the end.
        uiPanel.EnableAutoAdjustment(); 
        for (int i = 0; i < _charAvatarList.Count; i++) {
            _charAvatarList[i].RefreshPanel();
        }
        
        if (data != null) {
            CharAvatarScript avatar = GetCharacterAvatar(data.mCharID);
            // Only a newly unlocked button triggers the reorder, which uses the same placement
            // rules as PopulateCharContent, followed by a full SetUpChar to repaint its sprites.
            if (!_unlockedAvatars.Contains(avatar)) {
                _unlockedAvatars.Add(avatar);

                _unlockedAvatars = _unlockedAvatars.OrderBy(cScript => cScript.GetSortID()).ToList();
                int unlockCount = 0;
                fragmentCharUnlocked = 0;

                for (int i = 0; i < _unlockedAvatars.Count; i++) {
                    if (_unlockedAvatars[i].IsFragmentChar()) {
                        _unlockedAvatars[i].transform.SetSiblingIndex(normalCharacters + fragmentCharUnlocked);
                        fragmentCharUnlocked++;
                    } else {
                        _unlockedAvatars[i].transform.SetSiblingIndex(unlockCount);
                        unlockCount++;
                    }
                }
                avatar.SetUpChar(data);
            }
        } 
        
        uiPanel.DisableAutoAdjustment();
    }

    public CharacterData GetRandomChar() {
        // With one or fewer normal unlocks, DRAGON is returned if the list has it; otherwise
        // selection falls through to the random draw.
        if (CharacterDataHandler.instance.mCharactersUnlocked - fragmentCharUnlocked <= 1) {
            for (int i = 0; i < charData.charDataList.Count; i++) {
                if (charData.charDataList[i].mCharID == CharacterID.DRAGON) {
                    return charData.charDataList[i];
                }
            }
        }

        // Exactly two normal unlocks reports the first character purchase.
        if (CharacterDataHandler.instance.mCharactersUnlocked - fragmentCharUnlocked == 2) {
            AnalyticsManager.instance.FirstCharPurchase(PlayerData.instance.playCount);
        }
        
        int charIndex = UnityEngine.Random.Range(0,charData.charDataList.Count);
        int triesLeft = 100;
        // Redraws while the pick is maxed, is a fragment character, or is already owned while
        // fewer than three characters are unlocked. After 100 redraws, the last pick is returned
        // even if it fails these tests.
        while (CharacterDataHandler.instance.IsCharMaxedLevel(charData.charDataList[charIndex].mCharID) || charData.charDataList[charIndex].mIsFragmentChar || (CharacterDataHandler.instance.IsCharUnlocked(charData.charDataList[charIndex].mCharID) && CharacterDataHandler.instance.mCharactersUnlocked < 3)) {
            triesLeft--;
            charIndex = UnityEngine.Random.Range(0,charData.charDataList.Count);
            if (triesLeft <= 0) {
                break;
            }
        }
        return charData.charDataList[charIndex];
    }

    public CharacterData GetCharDataFromID(CharacterID id) {
        for (int i = 0; i < charData.charDataList.Count; i++) {
            if (charData.charDataList[i].mCharID == id) {
                return charData.charDataList[i];
            }
        }
        // An unknown id falls back to the first entry instead of null.
        return charData.charDataList[0];
    }

    private CharAvatarScript GetCharacterAvatar(CharacterID id) {
        for (int i = 0; i < _charAvatarList.Count; i++) {
            if (_charAvatarList[i].GetCharID() == id) {
                return _charAvatarList[i];
            }
        }
        return null;
    }

    public bool NoMoreCharacters() {
        // Compared with normalCharacters because UpgradeCharacter leaves fragment characters out
        // of the maxed count.
        if (CharacterDataHandler.instance.mCharactersMaxed >= normalCharacters) {
            return true;
        }
        return false;
    }

    #region SpriteResources

    /// <summary>
    /// Each loader reads a subfolder of the main character's Resources folder, so _mainCharData
    /// must be set first.
    /// </summary>
    public Sprite[] GetMainCharSpriteList() {
        return Resources.LoadAll<Sprite> (_mainCharData.mSpriteResourceFolder + "/Down");
    }

    public Sprite[] GetMainCharDeathSpriteList() {
        return Resources.LoadAll<Sprite>(_mainCharData.mSpriteResourceFolder + "/Fall");
    }

    public Sprite[] GetLeftViewSpriteList() {
        return Resources.LoadAll<Sprite> (_mainCharData.mSpriteResourceFolder + "/Left");
    }

    public Sprite[] GetRightViewSpriteList() {
        return Resources.LoadAll<Sprite> (_mainCharData.mSpriteResourceFolder + "/Right");
    }

    public Sprite[] GetUpViewSpriteList() {
        return Resources.LoadAll<Sprite>(_mainCharData.mSpriteResourceFolder + "/Up");
    }

    #endregion

    public CharacterID GetMainCharID() {
        return _mainCharData.mCharID;
    }

    public void ChangeMainToRandomChar() {
        // Integer Random.Range excludes its upper bound, so any unlocked button can be picked;
        // with an empty list it returns 0 and indexing throws.
        int rand = UnityEngine.Random.Range(0, _unlockedAvatars.Count);
        _unlockedAvatars[rand].ChangeToThisChar();
    }

    public CharacterData GetCurrentChar() {
        return _mainCharData;
    }

    public CharacterData GetNextChar() {
        int rand = UnityEngine.Random.Range(0, _unlockedAvatars.Count);
        return _unlockedAvatars[rand].GetCharData();
    }

    public bool CanUnlockFragmentChar() {
        for (int i = 0; i < (int)FRAGMENT_ID.TOTAL; i++) {
            // True as soon as any fragment type, looped up to FRAGMENT_ID.TOTAL, has five or more
            // pieces.
            if (PlayerData.instance.GetFragmentCount((FRAGMENT_ID)i) >= 5) {
                return true;
            }
        }
        return false;
    }

    public void UnlockAllCharacter() {
        for (int i = 0; i < charData.charDataList.Count; i++) {
            // Owned characters are upgraded one level and the others unlocked, then each is
            // refreshed and put in place.
            CharacterAlreadyInPossession(charData.charDataList[i]);
            RefreshCharAvatars(charData.charDataList[i]);
        }
    }
}
