/*
 * One frame after it starts, saves to the cloud if LoadingManager asks for it, shows an
 * interstitial ad when the target is the game, unloads unused assets between short waits, and then
 * has LoadingManager load the real scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using P31RestKit;
using MovementEffects;

public class ResourceManager : MonoBehaviour {

	// Use this for initialization
	void Start () {
        Timing.RunCoroutine(SaveAndUnloadResources());
    }

    IEnumerator<float> SaveAndUnloadResources()
    {
        yield return 0;

        if (LoadingManager.instance.needToSave)
        {
            GameAgent.Instance.saveCloudData("Cloud_Key", SaveDataManager.Instance.SaveGame(), SaveDataManager.Instance.CloudSaveCallback);
        }

        if(LoadingManager.instance.GetTargetScene() == SceneType.GAME)
        {
            AdManager.instance.ShowInterstitialAd();
        }

        yield return Timing.WaitForSeconds(0.5f);
        yield return 0;
        yield return 0;

        // Runs after the old scene has been replaced and a few frames have passed.
        Resources.UnloadUnusedAssets();

        yield return Timing.WaitForSeconds(0.5f);

        LoadingManager.instance.LoadActualScene();
    }
}
