/*
 * Runs the main menu's startup: it reuses the save already in memory or loads it, then, once a
 * save is ready, connects to the game service and reads the cloud copy before the menu is shown.
 * Both save events lead to one handler, which connects and, by whether the account is the same,
 * picks one of two cloud callbacks. A cloud save that is ahead, or one from a different account,
 * replaces the local save, which is then loaded again; otherwise, and on any failure,
 * PopulateAssets waits for character and achievement data and ends the loading screen. A bird may
 * follow under the coroutine tag "bird", which OnDisable kills.
 */
using System;
using UnityEngine;
using MovementEffects;
using System.Collections.Generic;
using Newtonsoft.Json;

public class MainManager : MonoBehaviour
{
    public static MainManager instance;

    public AdBirdScript adBird;

    private void Awake(){
        Application.targetFrameRate = 60;
        // Last Awake wins; other scripts reach this object through the static field.
        instance = this;
    }

    void Start(){
        // New and loaded data take the same path, since either way the cloud copy is checked
        // first; the events are static, so OnDisable must remove both handlers.
        SaveDataManager.OnNewGameData += SaveDataManager_OnGameDataLoaded;
        SaveDataManager.OnGameDataLoaded += SaveDataManager_OnGameDataLoaded;

        SoundManager.instance.PlayBGM(AudioID.MAIN_BGM, true);
        // Save already in memory: skip syncing and build the menu at once.
        if (SaveDataManager.Instance.IsGameDataLoaded)
        {
            Timing.RunCoroutine(PopulateAssets());
        }
        else
        {
            // Loading screen stays up until PopulateAssets calls DoneLoading.
            LoadingManager.instance.ShowLoadingLoading();
            Timing.RunCoroutine(PerformSyncAndDelayLoad(), "AttemptSyncLoading");
        }
    }

    private void OnDisable()
    {
        SaveDataManager.OnGameDataLoaded -= SaveDataManager_OnGameDataLoaded;
        SaveDataManager.OnNewGameData -= SaveDataManager_OnGameDataLoaded;
        // Stops a pending bird so it cannot reach adBird after this object is disabled.
        Timing.KillCoroutines("bird");
    }

    private void SaveDataManager_OnGameDataLoaded()
    {
        // Connection result goes to ConnectCallback, which chooses how the cloud save is read.
        GameAgent.Instance.connect(ConnectCallback, false);
    }

    public void WatchedAd()
    {
        adBird.KillBird();
    }

    IEnumerator<float> _DelayBirdAppearance()
    {
        yield return Timing.WaitForSeconds(5f);

        adBird.SetUpAdBird();
    }

    IEnumerator<float> PopulateAssets()
    {
        // Two frames pass, then each holder is polled once a frame until filled; characters load
        // before achievements.
        yield return 0f;
        yield return 0f;
        while (CharacterDataHandler.instance.IsStillEmpty())
        {
            yield return 0f;
        }
        CharacterManager.instance.LoadCharacters();
        while (AchievementController.instance.IsStillEmpty())
        {
            yield return 0f;
        }
        AchievementManager.instance.PopulateAchievements();
        // Two seconds and one more frame pass before the loading screen closes.
        yield return Timing.WaitForSeconds(2f);
        yield return 0f;
        LoadingManager.instance.DoneLoading(delegate () {
            UIManager.instance.OpenPanel(UIPanelType.MAIN);

            if(IAPManager.instance.haveConsumableToConsume)
            {
                PromptUIPanel tPanel = UIManager.instance.GetUIPanel(UIPanelType.NO_INTERNET_PROMPT) as PromptUIPanel;
                tPanel.SetUpAndOpen("Thank you for your purchase!\nYou can redeem them by opening the store!", true);
            }

            // Bird shows only once its time has passed and the device is online; the time is
            // refreshed first, and the tagged coroutine brings the bird five seconds later.
            if(DateTime.Now > PlayerData.instance.nextBirdTime && Application.internetReachability != NetworkReachability.NotReachable)
            {
                PlayerData.instance.RefreshBirdTime();
                Timing.RunCoroutine(_DelayBirdAppearance(), "bird");
            }
        });
    }

    IEnumerator<float> _WaitForLoggedIn()
    {
        // Waits at most about five seconds of frame time for login, and only when online; offline,
        // the cloud load is asked for at once.
        float tBreakTime = 5f;
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            while (!GameAgent.Instance.isLogined() && tBreakTime > 0)
            {
                yield return 0f;
                tBreakTime -= Time.deltaTime;
            }
        }
           
        GameAgent.Instance.loadCloudData("Cloud_Key", loadCloudCallback);
    }

    /// <summary>
    /// Cloud save wins only when ahead: more characters unlocked, or the same number and more gold.
    /// Example: cloud 5 vs local 4 unlocked adopts the cloud; 4 vs 4 with 300 gold vs 250 adopts it
    /// too; 4 vs 4 with 250 vs 300 keeps local.
    /// </summary>
    private void loadCloudCallback(GSCode code, string data)
    {
        if (code == GSCode.SUCCESS)
        {
            if (!string.IsNullOrEmpty(data))
            {
                Dictionary<string, string> tSaveFile = JsonConvert.DeserializeObject<Dictionary<string, string>>(data);
                if(tSaveFile.ContainsKey("Character_SaveData") && !string.IsNullOrEmpty(tSaveFile["Character_SaveData"]))
                {
                    CharacterSaveData tCharacterSaveData = JsonConvert.DeserializeObject<CharacterSaveData>(tSaveFile["Character_SaveData"]);

                
                    int tCharactersUnlockedCloud = tCharacterSaveData.mCharUnlocked;
                    int tLocalCharacterUnlocked = CharacterDataHandler.instance.mCharactersUnlocked;
                    if (tCharactersUnlockedCloud > tLocalCharacterUnlocked)
                    {
                        // Whole cloud text replaces the local save; the reload runs two frames
                        // later.
                        SaveDataManager.Instance.SetSaveData(data);
                        Timing.RunCoroutine(_DelayReloadGame());
                        return;
                    }
                    else if(tCharactersUnlockedCloud == tLocalCharacterUnlocked)
                    {
                        PlayerSaveData tPlayerSaveData = JsonConvert.DeserializeObject<PlayerSaveData>(tSaveFile["Player_SaveData"]);
                        int tPlayerGoldCloud = tPlayerSaveData.mGold;
                        // Local gold is cast to int before comparing.
                        int tPlayerGoldLocal = (int)PlayerData.instance.playerGold;

                        if (tPlayerGoldCloud > tPlayerGoldLocal)
                        {
                            SaveDataManager.Instance.SetSaveData(data);
                            Timing.RunCoroutine(_DelayReloadGame());
                            return;
                        }
                        else
                        {
                            Timing.RunCoroutine(PopulateAssets());
                            return;
                        }
                    }
                    else
                    {
                        Timing.RunCoroutine(PopulateAssets());
                        return;
                    }
                }
                
            }
            // Empty data or no character entry: keep the local save.
            Timing.RunCoroutine(PopulateAssets());
        }
        else
        {
            Debug.Log("[Cloud Save] Failed: " + code);
            Timing.RunCoroutine(PopulateAssets());
        }
    }

    /// <summary>
    /// Different account: a non-empty cloud save is taken with no comparison; an empty one clears
    /// the local save and starts over.
    /// </summary>
    private void loadNewAccountCloudCallback(GSCode code, string data)
    {
        if(code == GSCode.SUCCESS)
        {
            if (!string.IsNullOrEmpty(data))
            {
                SaveDataManager.Instance.SetSaveData(data);
                Timing.RunCoroutine(_DelayReloadGame());
            }
            else
            {
				SaveDataManager.Instance.ClearSaveData();
                // The holders still hold the previous account's data: they go, and the menu,
                // loaded anew without a save, makes new ones and boots a new game.
                Destroy(PlayerData.instance.gameObject);
                Destroy(CharacterDataHandler.instance.gameObject);
                Destroy(AchievementController.instance.gameObject);
                Destroy(TutorialDataHolder.instance.gameObject);
                LoadingManager.instance.InstantLoadScene(SceneType.MAIN_MENU);
            }
        }
        else
        {
            Debug.Log("[Cloud Save] Failed: " + code);
            Timing.RunCoroutine(PopulateAssets());
        }
    }

    /// <summary>
    /// Load runs two frames after the cloud callback rather than inside it.
    /// </summary>
    IEnumerator<float> _DelayReloadGame(){
        yield return 0f;
        yield return 0f;
        SaveDataManager.Instance.LoadGame();
    }

    /// <summary>
    /// Three frames pass before the save is loaded.
    /// </summary>
    IEnumerator<float> PerformSyncAndDelayLoad(){
        yield return 0f;
        yield return 0f;
        yield return 0f;

        SaveDataManager.Instance.LoadGame();
    }

    /// <summary>
    /// isSameAccount chooses between the comparing callback and the one that takes the cloud save
    /// outright; a failed connection keeps the local save.
    /// </summary>
    private void ConnectCallback(GSCode code)
    {
        if(code == GSCode.SUCCESS)
        {
            if(GameAgent.Instance.isSameAccount())
            {
                GameAgent.Instance.loadCloudData("Cloud_Key", loadCloudCallback);    
            }
            else
            {
                GameAgent.Instance.loadCloudData("Cloud_Key", loadNewAccountCloudCallback);
            }
        }
        else
        {
            Debug.Log("[Cloud Save] Failed: " + code);
            Timing.RunCoroutine(PopulateAssets());
        }
    }
}
