/*
 * Holds the game service options in a single settings asset loaded on demand, and exposes each
 * option through a static getter that reads the shared instance.
 */
using UnityEngine;

/// <summary>
/// Handle the setup of google service environment.
/// Setup login attempt amount
/// </summary>
public class GServiceSetting : ScriptableObject
{
	#region Memeber and Definition
	
	private const string settingAssetsName = "gserviceSetting";
	
	private const string settingPath = "EvmevanPlugin/GameService/Resources";

	private const string settingExtension = ".asset";

	private static GServiceSetting instance;
	
	[SerializeField]
	protected bool isLoggingEnabled = false;
	
	[SerializeField]
	protected bool isUseAutoLogin;
	
	[SerializeField]
	protected bool isUseCloudSave;
	
	[SerializeField]
	protected bool isUseCloudSaveEncrypted;

	[SerializeField]
	protected int loginTryAttempt;
	
	[SerializeField]
	protected string randomKey = EvmevanUtils.make64("YOUR_RANDOM_KEY");
	
	#endregion Memeber and Definition

	static private GServiceSetting Instance
	{
		get{
			if (instance == null)
			{
				// Resources.Load finds the asset by name in any Resources folder. If no such asset
				// exists, a fresh instance with the field defaults is made instead: logging off,
				// auto login and cloud save off, zero login attempts, and the placeholder key.
				// That instance is cached, so later getters don't search again.
				instance = Resources.Load(settingAssetsName) as GServiceSetting;
				
				if (instance == null)
					instance = CreateInstance<GServiceSetting>();
			}
			return instance;
		}
	}
	
	static public bool isLogging{
		get{ return Instance.isLoggingEnabled;}
	}
	
	static public bool isCloudSave{
		get{ return Instance.isUseCloudSave;}
	}

	static public bool isCloudSaveEncrypted{
		get{ return Instance.isUseCloudSaveEncrypted;}
	}

	static public bool isAutoLogin{
		get{ return Instance.isUseAutoLogin;}
	}
	
	static public int loginAttempt{
		get{ return Instance.loginTryAttempt;}
	}
	
	static public string RKey{
		get{ return Instance.randomKey;}
	}
}
