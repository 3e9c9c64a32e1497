using UnityEngine;
using UnityEngine.SocialPlatforms;
using System.Collections.Generic;
using System;

/// <summary>
/// Shared game-service logic on top of Unity's Social API. Platform subclasses override the virtual
/// hooks. The cloud-save and reset calls here only report NOT_SUPPORTED.
/// </summary>
public class GServiceBase
{
	#region Memeber and Definition

	private const string LOGIN_ID = "gservice_id";

	protected bool m_isLoggingIn;									//for checking is logging now
	/// <summary>
	/// -1 means no pending action. Any other value is a UI screen to open once a login started from
	/// that screen succeeds.
	/// </summary>
	protected int m_loginAction;									//1: default leaderboard, 2: leaderboard by id, 3: achievement
	protected string m_leaderboardId;
	/// <summary>
	/// Valid only after a successful login, because checkSameAccount sets it before the login
	/// callbacks run.
	/// </summary>
	protected bool m_isSameAccount;									//for checking does the login user is using the same account as the last login
	/// <summary>
	/// Keyed by achievement id. Filled by retrieveAchievements after each successful login and
	/// cleared by resetLogin.
	/// </summary>
	protected Dictionary<string, IAchievement> m_achievementList;	//store all the player achievement in here
	protected ISec m_isec;											//simple encryption class

	protected Action<GSCode> m_loginCallback;
	
	#endregion Memeber and Definition


	public GServiceBase()
	{
		// The dictionary must exist before resetLogin, which clears it.
		m_achievementList = new Dictionary<string, IAchievement>();
		m_isec = new ISec(EvmevanUtils.get64(GServiceSetting.RKey));
		resetLogin();
	}

	/// <summary>
	/// Setups the client plugin. Usually put in Awake or Start of the main scene.
	/// </summary>
	public virtual void setupClient()
	{}

	/// <summary>
	/// login
	/// </summary>
	/// <param name="_callback">Callback.</param>
	/// <param name="_force">If set to <c>true</c> force. so will not check MaxLogin Amount</param>
	public void connect(Action<GSCode> _callback, bool _force = false)
	{
		// The order of these checks matters: a login in progress wins over a finished one, and the
		// attempt limit is checked only when a new login would start.
		if (isLoggingIn)
		{
			if (_callback != null)
				_callback(GSCode.LOGGING_IN);
			
			return;
		}
		
		if (isLogined)
		{
			// The account may have changed since the last check, so it is compared again.
			checkSameAccount();
			if (_callback != null)
				_callback(GSCode.SUCCESS);
			
			return;
		}
		
		// In this base class the check always returns false, so a login can start only where a
		// subclass overrides it.
		if (!checkMaxAttemptLimit(_force))
		{
			if (_callback != null)
				_callback(GSCode.EXCEED_LOGIN_LIMIT);

			return;
		}

		m_isLoggingIn = true;
		// Combined with the delegate rather than replacing it, so callbacks added through
		// addExtraLoginCallback during this login also run.
		m_loginCallback += _callback;

		Social.localUser.Authenticate((bool success) => {
			
			GSCode status;

			if(success)
			{
				if (GServiceSetting.isLogging)
					Debug.Log("Social.localUser.Authenticate SUCCESS");

				// Runs before the callbacks, so they can read isSameAccount.
				checkSameAccount();
				status = GSCode.SUCCESS;
			}
			else
			{
				if (GServiceSetting.isLogging)
					Debug.Log(" Social.localUser.Authenticate FAIL");

				status = GSCode.FAIL;
			}
			
			// Clears the logging-in flag and opens any pending UI before the callbacks fire.
			onLoginResult(success);
			
			// Cleared before the call, so each callback fires for one login only and a callback that
			// retries the login keeps the retry's own callback.
			Action<GSCode> loginCallback = m_loginCallback;
			m_loginCallback = null;
			if (loginCallback != null)
			{
				loginCallback(status);
			}
		});
	}

	/// <summary>
	/// Add callback that might be used by external class, 
	/// this callback will be called right after the login protocal is finished, eg: call login -> login callback -> call ClassA.method
	/// </summary>
	/// <param name="_callback">_callback.</param>
	public void addExtraLoginCallback(Action<GSCode> _callback)
	{
		// Outside a login this does nothing, and the callback is not kept for the next login.
		if (isLoggingIn)
		{
			m_loginCallback += _callback;
		}
	}
	
	/// <summary>
	/// remove callback that was added by ExternalLoginCallback(), remove the callback from Login Callback
	/// </summary>
	/// <param name="_callback">_callback.</param>
	public void removeExtraLoginCallback(Action<GSCode> _callback)
	{
		if (isLoggingIn)
		{
			m_loginCallback -= _callback;
		}
	}

	public bool isSameAccount{
		get{ return m_isSameAccount;}
	}
	public bool isLogined {
		// Read from the platform on each call, not cached here.
		get{ return Social.Active.localUser.authenticated;}
	}

	public bool isLoggingIn {
		get {return m_isLoggingIn;}
	}
	
	public string getAccountId()
	{
		if (isLogined)
			return Social.localUser.id;
		
		return string.Empty;
	}
	
	public string getAccountName()
	{
		if (isLogined)
			return Social.localUser.userName;

		return string.Empty;
	}
	
	public void showDefaultLeaderBoardUI()
	{
		if (isLogined)
		{
			Social.ShowLeaderboardUI();
		}
		else
		{
			connect(null, true);
			m_loginAction = 1;
		}
	}

	public virtual void showLeaderBoardUI(string _id)
	{}
		
	public void showAchievementUI()
	{
		if (isLogined)
		{
			Social.ShowAchievementsUI();
		}
		else
		{
			connect(null, true);
			m_loginAction = 3;
		}
	}
	
	public void submitScore(string _id, long _score, Action<GSCode, string, long> _scoreCallback)
	{
		if (isLogined)
		{
			Social.ReportScore(_score, _id, (bool success) => {
				if (_scoreCallback != null)
					_scoreCallback((success) ? GSCode.SUCCESS : GSCode.FAIL, _id, _score);});
		}
		else
		{
			if (_scoreCallback !=null)
				_scoreCallback(GSCode.NOT_LOGINED, _id, _score);
		}
	}
	
	public void reportAchievement(string _achvId, double _percent, Action<GSCode, string> _achvCallback)
	{
		if (isLogined)
		{
			// Callers pass a fraction. For example, 0.5 becomes 50, the percent scale the platform
			// uses.
			_percent*=100;
			
			if (m_achievementList.ContainsKey(_achvId))
			{
				// Progress is never lowered. A value at or below the cached one is not sent.
				if (m_achievementList[_achvId].percentCompleted >= _percent)
				{
					// already reported, ignore the request
					if (_achvCallback!=null)
						_achvCallback(GSCode.ALREADY_REPORTED, _achvId);
				}
				else
				{
					m_achievementList[_achvId].percentCompleted = _percent;
					m_achievementList[_achvId].ReportProgress((bool success) => {
						if (_achvCallback!=null)
							_achvCallback((success) ? GSCode.SUCCESS : GSCode.FAIL, _achvId);});
				}
			}
			else
			{
				// An id missing from the cache is sent straight to the platform, without being
				// cached.
				Social.ReportProgress(_achvId, _percent, (bool success) => {
					if (_achvCallback!=null)
						_achvCallback((success) ? GSCode.SUCCESS : GSCode.FAIL, _achvId);});
			}
			
		}
		else
		{
			if (_achvCallback != null)
				_achvCallback(GSCode.NOT_LOGINED, _achvId);
		}
	}
	
	public virtual void resetAchievement(Action<GSCode> _callback)
	{
		if (_callback!=null)
			_callback(GSCode.NOT_SUPPORTED);
	}
	
	protected virtual bool checkMaxAttemptLimit(bool _force)
	{
		//out of the max attempt
		return false;
	}
	
	public virtual void saveCloudData(string _slotKey, string _data, Action<GSCode> _callback)
	{
		if (_callback!=null)
			_callback(GSCode.NOT_SUPPORTED);
	}

	public virtual void loadCloudData(string _key, Action<GSCode, string> _callback)
	{
		if (_callback!=null)
			_callback(GSCode.NOT_SUPPORTED, null);
	}
	
	public virtual void deleteAllCloudData(Action<GSCode> _callback)
	{
		if (_callback!=null)
			_callback(GSCode.NOT_SUPPORTED);
	}

	public virtual void logout(Action<GSCode> _callback)
	{
		resetLogin();
		if (_callback!=null)
			_callback(GSCode.NOT_SUPPORTED);
	}
	
	#region local function
	
	protected void resetLogin()
	{
		m_achievementList.Clear();
		m_isLoggingIn = false;
		m_isSameAccount = false;
		m_leaderboardId = String.Empty;
		m_loginAction = -1;
	}
	
	protected virtual void onLoginResult(bool _success)
	{
		m_isLoggingIn = false;
		
		if (_success)
		{
			if (m_loginAction == 1)			// from leaderboard call
			{
				showDefaultLeaderBoardUI();
			}
			else if (m_loginAction == 2)	// from leaderboard call
			{
				showLeaderBoardUI(m_leaderboardId);
			}
			else if (m_loginAction == 3)	// from achievement call
			{
				showAchievementUI();
			}
			
			retrieveAchievements();
		}
	}
	
	protected void retrieveAchievements()
	{	
		Social.Active.LoadAchievements((IAchievement[] achvs) => {
			
			if (GServiceSetting.isLogging)
				Debug.Log(String.Format("Load Achievements Count: {0}", achvs.Length));
			
			// Existing ids are overwritten, so a reload replaces older progress.
			for (int i = 0; i < achvs.Length; i++)
			{	
				if (m_achievementList.ContainsKey(achvs[i].id))
				{
					m_achievementList[achvs[i].id] = achvs[i];
				}
				else
				{
					m_achievementList.Add(achvs[i].id, achvs[i]);
				}
			}
			
			// Relays the loaded list to GameAgent listeners. This can create the agent if none
			// exists.
			GameAgent.Instance.invokeAchievementLoaded(achvs);
		});
	}
	
	
	protected void checkSameAccount()
	{
		string curID = getAccountId();
		byte[] readData = null;
		string loginIdKey = EvmevanUtils.make64(LOGIN_ID);
		string decryptID = String.Empty;
		
		// A read that returns false means the stored file is missing, and this counts as a
		// different account.
		if (EvmevanUtils.ReadFromFile(loginIdKey, out readData))
		{
			// there's nothing in this file (just create)
			if (readData == null)
			{	
				// An empty file counts as the same account.
				m_isSameAccount = true;
			}
			else
			{
				if (m_isec.TryDecrypt(readData, out decryptID))
				{
					m_isSameAccount = curID == decryptID;
				}
				else
				{
					// can't decrypt the stored id
					m_isSameAccount = false;
				}
			}
			
			// save new id into the file
			try
			{
				// The current id is stored in every case where the file exists, so the next login
				// is compared with this one.
				readData = m_isec.Encrypt(curID);
				EvmevanUtils.SaveToFile(loginIdKey, readData);
			} catch(Exception e)
			{
				Debug.LogError("checkSameAccount Encryption Fail!\n" + e.Message);
			}
		}
		else
		{
			// the file is gone
			m_isSameAccount = false;
		}

		if (GServiceSetting.isLogging)
			Debug.Log("Check Same Account : " + m_isSameAccount);
	}
	#endregion local function
}
