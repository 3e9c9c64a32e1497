using UnityEngine;

/// <summary>
/// Takes the cloud changes the game service reports (the save written on another device), keeps
/// the change for the CloudSync scene and sends the player there behind the sync prompt;
/// CloudChecker then calls back here to take the cloud save and return to the main menu.
/// </summary>
public class GameServicesManager : MonoBehaviour
{
	public static GameServicesManager instance;

	public iCloudDataChanged changedData;

	private const string cloudKey = "Cloud_Key";

	private void Awake()
	{
		if (instance != null)
		{
			Destroy(gameObject);
			return;
		}

		instance = this;
		DontDestroyOnLoad(gameObject);

		GameAgent.Instance.m_onJCloudDataExternalChanged += OnCloudDataExternalChanged;
	}

	/// <summary>
	/// Opens the sync prompt, whose animation loads the CloudSync scene. A change that arrives in a
	/// scene without panels (loading, syncing, quitting) is kept but not acted on.
	/// </summary>
	private void OnCloudDataExternalChanged(iCloudDataChanged _change)
	{
		changedData = _change;
		if (UIManager.instance == null)
			return;

		PromptUIPanel prompt = UIManager.instance.GetUIPanel(UIPanelType.NO_INTERNET_PROMPT) as PromptUIPanel;
		prompt.OpenSyncPanel("Your cloud save has changed.\nSyncing...");
	}

	public void OnUserChangeAccount()
	{
		TakeCloudSave();
	}

	public void OnCloudDataChange()
	{
		TakeCloudSave();
	}

	public void OnInitialSync()
	{
		TakeCloudSave();
	}

	/// <summary>
	/// The changed cloud save replaces the local one as a whole and is loaded into the data
	/// holders, then the main menu opens; an emptied slot leaves the local save as it is.
	/// </summary>
	private void TakeCloudSave()
	{
		foreach (iCloudString value in changedData.ChangedValues)
		{
			if (value.key == cloudKey && !string.IsNullOrEmpty(value.newValue))
			{
				SaveDataManager.Instance.SetSaveData(value.newValue);
				SaveDataManager.Instance.LoadGame();
			}
		}

		LoadingManager.instance.InstantLoadScene(SceneType.MAIN_MENU);
	}
}
