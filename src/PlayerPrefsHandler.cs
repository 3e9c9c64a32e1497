/*
 * Stores settings and progress under fixed keys. Sound toggles, the first-run flag and the last
 * chosen character use plain PlayerPrefs, with booleans written as 1 or 0. Magnet and talisman
 * counts, follow flags and the next bird time go through ObscuredPrefs.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public static class PlayerPrefsHandler {

    static string sfxKeyString = "SFXSound";
    static string bgmKeyString = "BGMSound";

    static string firstTimerKey = "FreshMeat";

    static string magnetKeyString = "MagnetPower";
    static string talismanKeyString = "TalismanPower";

    static string lastChosenCharKey = "LastChosenChar";

    static string followStateKeys = "FollowState_";

    static string birdTimeKey = "birdTimeKey";

    public static void SaveSFXSetting(bool haveSound)
    {
        if(haveSound)
        {
            PlayerPrefs.SetInt(sfxKeyString, 1);
        }else
        {
            PlayerPrefs.SetInt(sfxKeyString, 0);
        }
    }

    public static bool GetSFXSetting()
    {
        // The default of 1 means sound is on until the player turns it off; any positive value
        // counts as on.
        int soundState = PlayerPrefs.GetInt(sfxKeyString, 1);

        if(soundState > 0)
        {
            return true;
        }else
        {
            return false;
        }
    }

    public static void SaveBGMSetting(bool haveSound)
    {
        if (haveSound)
        {
            PlayerPrefs.SetInt(bgmKeyString, 1);
        }
        else
        {
            PlayerPrefs.SetInt(bgmKeyString, 0);
        }
    }

    public static bool GetBGMSetting()
    {
        int soundState = PlayerPrefs.GetInt(bgmKeyString, 1);

        if (soundState > 0)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public static bool IsFirstTimePlayer()
    {
        // Reads and sets the flag in one call, so it returns true once and false afterwards; Save
        // writes it to disk at once.
        if(PlayerPrefs.GetInt(firstTimerKey) == 0)
        {
            PlayerPrefs.SetInt(firstTimerKey, 1);
            PlayerPrefs.Save();
            return true;
        }

        return false;
    }

    public static void SaveMagnetPower(int i)
    {
        ObscuredPrefs.SetInt(magnetKeyString, i);
    }

    public static int GetMagnetRemaining()
    {
        return ObscuredPrefs.GetInt(magnetKeyString);
    }

    public static void SaveTalismanPower(int i)
    {
        ObscuredPrefs.SetInt(talismanKeyString, i);
    }

    public static int GetTalismanRemaining()
    {
        return ObscuredPrefs.GetInt(talismanKeyString);
    }

    public static void SetLastChosenChar(CharacterID id)
    {
        PlayerPrefs.SetInt(lastChosenCharKey, (int)id);
    }

    public static CharacterID GetLastChosenChar()
    {
        // With nothing stored, the character whose value is 0 is returned.
        return (CharacterID)PlayerPrefs.GetInt(lastChosenCharKey, 0);
    }

    public static void SetFollowedOn(SocialSites socialSite)
    {
        // The key is the prefix plus the enum name, for example FollowState_TWITTER.
        ObscuredPrefs.SetInt(followStateKeys + socialSite, 1);
    }

    public static int GetFollowedState(SocialSites socialSite)
    {
        return ObscuredPrefs.GetInt(followStateKeys + socialSite);
    }

    public static void DeleteFollowedState()
    {
        // Resets the four sites to 0 instead of deleting their keys.
        ObscuredPrefs.SetInt(followStateKeys + SocialSites.FACEBOOK, 0);
        ObscuredPrefs.SetInt(followStateKeys + SocialSites.TWITTER, 0);
        ObscuredPrefs.SetInt(followStateKeys + SocialSites.YOUTUBE, 0);
        ObscuredPrefs.SetInt(followStateKeys + SocialSites.INSTAGRAM, 0);
    }

    public static void SetNextBirdTime(System.DateTime timeToSave)
    {
        // ToBinary packs ticks and DateTimeKind into a long, stored as decimal text so FromBinary
        // can restore it.
        ObscuredPrefs.SetString(birdTimeKey, timeToSave.ToBinary().ToString());
    }

    public static System.DateTime GetNextBirdTime()
    {
        // With no time saved, the default is one minute from now.
        long temp = System.Convert.ToInt64(ObscuredPrefs.GetString(birdTimeKey, System.DateTime.Now.AddMinutes(1).ToBinary().ToString()));

        return System.DateTime.FromBinary(temp);
    }
}
