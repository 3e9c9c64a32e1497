/*
 * Waits one frame, unloads unused assets and waits half a second. It then calls the
 * GameServicesManager handler that matches the reason stored in changedData, or loads the main
 * menu scene when no listed reason matches.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MovementEffects;

public class CloudChecker : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it refers to the most recently awakened CloudChecker.
    /// </summary>
    public static CloudChecker instance;

    void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start()
    {
       Timing.RunCoroutine(_CheckCloudSync());
    }

    IEnumerator<float> _CheckCloudSync()
    {
        yield return Timing.WaitForOneFrame;

        Resources.UnloadUnusedAssets();
        yield return Timing.WaitForSeconds(0.5f);

        // Checks each reason in turn, so only the first matching handler runs.
        if (GameServicesManager.instance.changedData.Reason == JCloudDataChangeReason.JCloudDataAccountChange)
        {
            GameServicesManager.instance.OnUserChangeAccount();
        }
        else if (GameServicesManager.instance.changedData.Reason == JCloudDataChangeReason.JCloudDataServerChange)
        {
            GameServicesManager.instance.OnCloudDataChange();
        }
        else if (GameServicesManager.instance.changedData.Reason == JCloudDataChangeReason.JCloudDataInitialSyncChange)
        {
            GameServicesManager.instance.OnInitialSync();
        }
        else
        {
            LoadingManager.instance.InstantLoadScene(SceneType.MAIN_MENU);
        }
    }
}
