/*
 * Defines the value types for a cloud data change notice, and a GameAgent singleton that lives on
 * a persistent "Plugins" GameObject. GameAgent forwards every game service call to one
 * GServiceBase backend created in init, so that object's virtual overrides decide the real
 * behaviour. It also carries two events. Achievement loading raises one through
 * invokeAchievementLoaded, and any code can raise the other through invokeJCloudChanged. Reach the
 * agent through Instance so that init has run; getIsInitialized only checks and never creates it.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public struct iCloudString
{
	public string key;
	public string oldValue;
	public string newValue;
	public override string ToString()
	{
		return string.Format("[iCloudString] [key:{0}] [old:{1}] [new: {2}]",
		                     key, oldValue, newValue);
	}
}
public class iCloudDataChanged
{
	public JCloudDataChangeReason Reason;
	public iCloudString[] ChangedValues;
	public override String ToString(){
		var listString = string.Empty;
		// Joins each entry's text with a newline between entries but none after the last, so two
		// changes give "A\nB". ChangedValues must not be null here.
		for(int i=0; i<ChangedValues.Length; i++)
		{
			listString += ChangedValues[i].ToString();
			if (i < ChangedValues.Length-1 )
				listString += "\n";
		}
		return string.Format("[iCloudDataChanged]\nReason: {0}\nChangedValues: {1}",Reason, listString );
	}
}

public class GameAgent : MonoBehaviour
{
	#region Memeber and Definition
	
	protected static GameAgent m_instance;
	private GServiceBase m_gameServiceInstance;
	#endregion
	
	public static GameAgent Instance
	{
		get
		{
			if (m_instance == null)
			{
				createInstanceIfNeed();
			}
			return m_instance;
		}
	}
	
	public static void createInstanceIfNeed ()
	{
		// Unity's object check treats a destroyed component as missing, so a destroyed agent is
		// replaced. An existing "Plugins" GameObject is reused rather than duplicated.
		if (!m_instance)
		{
			var go = GameObject.Find("Plugins");
			
			if (go == null)
			{
				go = new GameObject("Plugins");
			}
			m_instance = go.AddComponent<GameAgent>();
			// init has to run right after AddComponent. Until it does, the backend field is null
			// and every forwarding method would throw.
			m_instance.init();
		}
	}
	
	public static bool getIsInitialized()
	{
		return GameAgent.m_instance != null;
	}
	
	private void init()
	{
		// Keeps the whole "Plugins" GameObject, and the agent with it, across scene loads, so the
		// backend and its login state persist.
		DontDestroyOnLoad(gameObject);

		// The Android backend is the one created, whatever the platform. The field's declared type
		// is GServiceBase, so calls go through its virtual members.
		m_gameServiceInstance = new GServiceAndroid();
	}
	
	/// <summary>
	/// Setups the google service
	/// </summary>
	public void setupClient()
	{
		m_gameServiceInstance.setupClient();
	}
	
	/// <summary>
	/// login to google service
	/// </summary>
	/// <param name="_callback">Callback.</param>
	/// <param name="_force">If set to <c>true</c> force.</param>
	public void connect(Action<GSCode> _callback, bool _force = false)
	{
		m_gameServiceInstance.connect(_callback, _force);
	}

	/// <summary>
	/// Add callback that might be used by external class, this callback will be called after login call back invoked.
	/// </summary>
	/// <param name="_callback">_callback.</param>
	public void addExtraLoginCallback(System.Action<GSCode> _callback)
	{
		m_gameServiceInstance.addExtraLoginCallback(_callback);
	}
	
	/// <summary>
	/// remove callback that was added by ExternalLoginCallback(), remove the callback from Login Callback
	/// </summary>
	/// <param name="_callback">_callback.</param>
	public void removeExtraLoginCallback(System.Action<GSCode> _callback)
	{
		m_gameServiceInstance.removeExtraLoginCallback(_callback);
	}
	
	public bool isSameAccount()
	{
		return m_gameServiceInstance.isSameAccount;
	}
	
	public bool isLoggingIn()
	{
		return m_gameServiceInstance.isLoggingIn;
	}
	
	public bool isLogined()
	{
		return m_gameServiceInstance.isLogined;
	}
	
	public string getAccountId()
	{
		return m_gameServiceInstance.getAccountId();
	}
	
	public string getAccountName()
	{
		return m_gameServiceInstance.getAccountName();
	}
	
	public void showDefaultLeaderBoardUI ()
	{
		m_gameServiceInstance.showDefaultLeaderBoardUI();
	}
	
	public void showLeaderBoardUI (string _id)
	{
		m_gameServiceInstance.showLeaderBoardUI(_id);
	}
	
	public void showAchievementUI()
	{
		m_gameServiceInstance.showAchievementUI();
	}
	
	public void submitScore(string _id, long _score, Action<GSCode, string, long> _callback)
	{
		m_gameServiceInstance.submitScore(_id, _score, _callback);
	}
	
	public void reportAchievement(string _achvId, double _percent, Action<GSCode, string> _callback)
	{
		m_gameServiceInstance.reportAchievement(_achvId, _percent, _callback);
	}
	
	public void resetAchievement(Action<GSCode> _callback)
	{
		m_gameServiceInstance.resetAchievement(_callback);
	}
	
	public void saveCloudData(string _key, string _data, Action<GSCode> _callback)
	{
		m_gameServiceInstance.saveCloudData(_key, _data, _callback);
	}
	
	public void loadCloudData(string _key, Action<GSCode, string> _callback)
	{
		m_gameServiceInstance.loadCloudData(_key, _callback);
	}

	public void deleteAllCloudData(Action<GSCode> _callback)
	{
		m_gameServiceInstance.deleteAllCloudData(_callback);
	}

	#region delegate Func
	/// <summary>
	/// The invoke method is public so outside code can raise this event. The null check skips the
	/// call when nothing has subscribed.
	/// </summary>
	public event Action<iCloudDataChanged> m_onJCloudDataExternalChanged;
	public void invokeJCloudChanged(iCloudDataChanged _change)
	{
		if (m_onJCloudDataExternalChanged != null)
			m_onJCloudDataExternalChanged(_change);
	}

	public event Action<IAchievement[]> m_onAchievementLoaded;
	/// <summary>
	/// GServiceBase.retrieveAchievements calls this after a successful login, once it has refreshed
	/// its own achievement cache, and passes the array it loaded.
	/// </summary>
	public void invokeAchievementLoaded(IAchievement[] _data)
	{
		if (m_onAchievementLoaded!=null)
			m_onAchievementLoaded(_data);
	}
	#endregion delegate Func
	
	public void logout(Action<GSCode> _callback)
	{
		// The base backend clears its login state here and reports NOT_SUPPORTED unless the
		// backend overrides logout.
		m_gameServiceInstance.logout(_callback);
	}
}
