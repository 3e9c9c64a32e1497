/*
 * Plays music and sound effects through three AudioSources on one persistent instance. Clips are
 * found by ID in the bgm and sfx lists of audioDataList. Start applies the saved on/off settings
 * as mute flags, and the toggles save each change through PlayerPrefsHandler. StopBGM fades the
 * music out in a coroutine that PlayBGM cancels when a new track starts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MovementEffects;

[System.Serializable]
public class AudioObject
{
    public AudioID mID;
    public AudioClip mClip;
}

public class SoundManager : MonoBehaviour {

    public static SoundManager instance;

    public AudioDataList audioDataList;

    public AudioSource bgmSource, sfxSource, sfxLoopSource;

    bool _sfxOn = true, _bgmOn = true;

    IEnumerator<float> _fadeOutRoutine;

    private void Awake()
    {
        if(instance != null)
        {
            Destroy(gameObject);
            return;
        }

        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    // Use this for initialization
    void Start () {

        // Covers a duplicate whose Destroy from Awake has not yet taken effect when Start runs.
        if(instance != this)
        {
            return;
        }
		
        if(!PlayerPrefsHandler.GetSFXSetting())
        {
            _sfxOn = false;
        }

        if (!PlayerPrefsHandler.GetBGMSetting())
        {
            _bgmOn = false;
        }

        // Muting leaves each source's volume as it is, so fades and the lower/raise calls still
        // work under it.
        SetSFXVolume(_sfxOn);
        SetBGMVolume(_bgmOn);
    }

    public void ToggleSFXSetting()
    {
        _sfxOn = !_sfxOn;

        PlayerPrefsHandler.SaveSFXSetting(_sfxOn);

        SetSFXVolume(_sfxOn);
    }

    public void ToggleBGMSetting()
    {
        _bgmOn = !_bgmOn;

        PlayerPrefsHandler.SaveBGMSetting(_bgmOn);

        SetBGMVolume(_bgmOn);
    }

    /// <summary>
    /// Linear search in which the first matching ID wins; an unknown ID logs a warning and returns
    /// null.
    /// </summary>
    AudioClip GetBGMClip(AudioID id)
    {
        for (int i = 0; i < audioDataList.bgmList.Count; i++)
        {
            if (audioDataList.bgmList[i].mID == id)
            {
                return audioDataList.bgmList[i].mClip;
            }
        }

        Debug.LogWarning("No Clip Found");

        return null;
    }

    AudioClip GetSFXClip(AudioID id)
    {
        for (int i = 0; i < audioDataList.sfxList.Count; i++)
        {
            if (audioDataList.sfxList[i].mID == id)
            {
                return audioDataList.sfxList[i].mClip;
            }
        }

        Debug.LogWarning("No Clip Found");

        return null;
    }


    // to play music
    public void PlayBGM(AudioID id, bool looping)
    {
        // A fade-out still running from StopBGM would lower, stop and clear the new track.
        Timing.KillCoroutines(_fadeOutRoutine);
        bgmSource.loop = looping;

        bgmSource.clip = GetBGMClip(id);

        bgmSource.Play();
    }

    // to stop music
    public void StopBGM()
    {
        if(bgmSource.isPlaying)
        {
            // The handle is kept so PlayBGM can cancel this fade.
            _fadeOutRoutine = Timing.RunCoroutine(FadeOut());
        }
    }

    /// <summary>
    /// Volume drops 2 per second, so a start of 1.0 reaches silence in about 0.5 s; the starting
    /// volume is then restored for the next track.
    /// </summary>
    IEnumerator<float> FadeOut()
    {
        float init = bgmSource.volume;
        float curVol = init;

        while (curVol > 0)
        {
            yield return 0;

            curVol -= Time.deltaTime * 2;

            bgmSource.volume = curVol;
        }

        bgmSource.Stop();
        bgmSource.clip = null;

        bgmSource.volume = init;
    }

    // to play sfx
    public void PlaySFX(AudioID id)
    {
        // PlayOneShot lets effects overlap without replacing this source's clip.
        sfxSource.PlayOneShot(GetSFXClip(id));
    }

    //to play loop sfx
    public void PlayLoopSFX(AudioID id)
    {
        sfxLoopSource.loop = true;
        sfxLoopSource.clip = GetSFXClip(id);
        sfxLoopSource.Play();
    }

    public void StopLoopSFX()
    {
        // Clears the clip and looping so the source is left unset for the next PlayLoopSFX.
        sfxLoopSource.Stop();
        sfxLoopSource.clip = null;
        sfxLoopSource.loop = false;
    }

    // set bgm volume
    public void SetBGMVolume(bool haveVol)
    {
        bgmSource.mute = !haveVol;
    }

    // set sfx volume
    public void SetSFXVolume(bool haveVol)
    {
        sfxSource.mute = !haveVol;
        sfxLoopSource.mute = !haveVol;
    }

    public void PauseBGM()
    {
        bgmSource.Pause();
    }

    public void UnPauseBGM()
    {
        bgmSource.UnPause();
    }

    public void LowerBGMVolume()
    {
        // These set fixed levels: RaiseBGMVolume always gives 1, whatever the volume was before
        // lowering.
        bgmSource.volume = 0.2f;
    }

    public void RaiseBGMVolume()
    {
        bgmSource.volume = 1f;
    }
}
