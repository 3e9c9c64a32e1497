using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Persistent holder of the player's gold, elixir, records, play count and fragments, saved under
/// "Player_SaveData" as a PlayerSaveData. It also sets the save data version before the first load.
/// </summary>
public class PlayerData : MonoBehaviour, ISaveGameData
{
    public static PlayerData instance;

    public ObscuredInt playerGold, playerElixir, bestScore, bestLevel;
    public int playCount;
    public bool isFirstTimer = true;
    public DateTime nextBirdTime;

    private Dictionary<FRAGMENT_ID, int> _fragments = new Dictionary<FRAGMENT_ID, int>();

    /// <summary>
    /// True until this device's own save is loaded: the prefs hold a character chosen since that
    /// save, while a save loaded later in the run was taken from the cloud and brings its own.
    /// </summary>
    private bool _ownSaveToLoad;

    private void Awake()
    {
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }

        instance = this;
        DontDestroyOnLoad(gameObject);
        nextBirdTime = PlayerPrefsHandler.GetNextBirdTime();
        _ownSaveToLoad = SaveDataManager.Instance.GetSaveData() != string.Empty;
        SaveDataManager.Instance.CurrentGameDataVersion = 1;
        SaveDataManager.Instance.RegisterSaveGameData("Player_SaveData", this);
    }

    /// <summary>
    /// A caller that found the bird due pushes it 3 minutes out, the bird's own cooldown
    /// (AdBirdScript); the stored time is then read back, so after the bird stores its next time
    /// this only rereads it.
    /// </summary>
    public void RefreshBirdTime()
    {
        if (DateTime.Now > nextBirdTime)
        {
            PlayerPrefsHandler.SetNextBirdTime(DateTime.Now.AddMinutes(3));
        }
        nextBirdTime = PlayerPrefsHandler.GetNextBirdTime();
    }

    public int GetFragmentCount(FRAGMENT_ID id)
    {
        int count;
        _fragments.TryGetValue(id, out count);
        return count;
    }

    public void SetFragmentCount(FRAGMENT_ID id, int count)
    {
        _fragments[id] = count;
    }

    public void IncreaseFragmentCount(FragmentScript fragment)
    {
        SetFragmentCount(fragment._mID, GetFragmentCount(fragment._mID) + 1);
    }

    /// <summary>
    /// Takes the run's values from LevelManager: the elixir left (hints and revives spend curHint)
    /// and, once the game is over, the gold earned in the run. The records are left to the game
    /// over panel, which shows a new one by comparing with them.
    /// </summary>
    public void OverrideData(bool elixir, bool gold)
    {
        if (elixir)
        {
            playerElixir = LevelManager.instance.curHint;
        }
        if (gold)
        {
            playerGold += LevelManager.instance.goldCoinsEarned;
        }
    }

    public string GetSaveGameData()
    {
        // Follow rewards and the last chosen character live in prefs; they go into the save too,
        // so a cloud restore brings them back.
        return JsonConvert.SerializeObject(new PlayerSaveData
        {
            mGold = playerGold,
            mElixir = playerElixir,
            mBestScore = bestScore,
            mBestLevel = bestLevel,
            mPlayCount = playCount,
            mFirstTimer = isFirstTimer,
            mFragmentsCount = _fragments,
            mFBCollected = PlayerPrefsHandler.GetFollowedState(SocialSites.FACEBOOK),
            mTwitterCollected = PlayerPrefsHandler.GetFollowedState(SocialSites.TWITTER),
            mInstaCollected = PlayerPrefsHandler.GetFollowedState(SocialSites.INSTAGRAM),
            mYoutubeCollected = PlayerPrefsHandler.GetFollowedState(SocialSites.YOUTUBE),
            mLastChosenChar = (int)PlayerPrefsHandler.GetLastChosenChar()
        });
    }

    public void LoadSaveGameData(int versionNumber, string dataString)
    {
        PlayerSaveData data = JsonConvert.DeserializeObject<PlayerSaveData>(dataString);
        playerGold = data.mGold;
        playerElixir = data.mElixir;
        bestScore = data.mBestScore;
        bestLevel = data.mBestLevel;
        playCount = data.mPlayCount;
        isFirstTimer = data.mFirstTimer;
        _fragments = data.mFragmentsCount ?? new Dictionary<FRAGMENT_ID, int>();
        Followed(SocialSites.FACEBOOK, data.mFBCollected);
        Followed(SocialSites.TWITTER, data.mTwitterCollected);
        Followed(SocialSites.INSTAGRAM, data.mInstaCollected);
        Followed(SocialSites.YOUTUBE, data.mYoutubeCollected);
        if (!_ownSaveToLoad)
        {
            PlayerPrefsHandler.SetLastChosenChar((CharacterID)data.mLastChosenChar);
        }
        _ownSaveToLoad = false;
    }

    private static void Followed(SocialSites site, int state)
    {
        if (state > 0)
        {
            PlayerPrefsHandler.SetFollowedOn(site);
        }
    }
}
