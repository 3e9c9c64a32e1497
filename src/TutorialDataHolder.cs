/*
 * Keeps the tutorial-done flags in one instance that lasts across scenes and registers it with
 * SaveDataManager on waking. The save system then asks it for the seven flags as JSON and later
 * hands such a string back to be copied into them. Only the first copy to wake keeps this role.
 */
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Persistent holder of which tutorials are done, saved under "Tutorial_SaveData" as a
/// TutorialSaveData.
/// </summary>
public class TutorialDataHolder : MonoBehaviour, ISaveGameData
{
    public static TutorialDataHolder instance;

    public bool basic_tutorial, free_elixir_tutorial, free_money_tutorial, key_tutorial, ghost_tutorial, use_elixir_tutorial, fragment_tutorial;

    private void Awake()
    {
        if (instance != null)
        {
            // A copy woken later, for example when its scene loads again, has its GameObject
            // destroyed and returns before registering, so instance and the saved key stay with
            // the first copy.
            Destroy(gameObject);
            return;
        }

        instance = this;
        DontDestroyOnLoad(gameObject);
        SaveDataManager.Instance.RegisterSaveGameData("Tutorial_SaveData", this);
    }

    public string GetSaveGameData()
    {
        return JsonConvert.SerializeObject(new TutorialSaveData
        {
            mBasic_tutorial = basic_tutorial,
            mFree_elixir_tutorial = free_elixir_tutorial,
            mFree_money_tutorial = free_money_tutorial,
            mKey_Tutorial = key_tutorial,
            mGhost_Tutorial = ghost_tutorial,
            mUse_elixir_tutorial = use_elixir_tutorial,
            mFragment_tutorial = fragment_tutorial
        });
    }

    public void LoadSaveGameData(int versionNumber, string dataString)
    {
        // versionNumber is not read, and every flag is overwritten from the data.
        TutorialSaveData data = JsonConvert.DeserializeObject<TutorialSaveData>(dataString);
        basic_tutorial = data.mBasic_tutorial;
        free_elixir_tutorial = data.mFree_elixir_tutorial;
        free_money_tutorial = data.mFree_money_tutorial;
        key_tutorial = data.mKey_Tutorial;
        ghost_tutorial = data.mGhost_Tutorial;
        use_elixir_tutorial = data.mUse_elixir_tutorial;
        fragment_tutorial = data.mFragment_tutorial;
    }
}
