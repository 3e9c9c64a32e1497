using System;
using UnityEngine;

/// <summary>
/// The game service on Android: sign-in through the platform with a limit on automatic attempts,
/// cloud save in the signed-in user's slots (encrypted when the setting asks), and the relay of a
/// slot changed on another device as a cloud change.
/// </summary>
public class GServiceAndroid : GServiceBase
{
	private int m_loginAttempts;

	public GServiceAndroid()
	{
		Services.CloudSave.Changed += onCloudSaveChanged;
	}

	/// <summary>
	/// A forced login always starts; the others stop after loginAttempt tries in this session.
	/// </summary>
	protected override bool checkMaxAttemptLimit(bool _force)
	{
		if (_force)
			return true;

		if (m_loginAttempts >= GServiceSetting.loginAttempt)
			return false;

		m_loginAttempts++;
		return true;
	}

	public override void showLeaderBoardUI(string _id)
	{
		if (isLogined)
		{
			Debug.Log("Leaderboard: " + _id);
			Social.ShowLeaderboardUI();
		}
		else
		{
			connect(null, true);
			m_loginAction = 2;
			m_leaderboardId = _id;
		}
	}

	public override void saveCloudData(string _slotKey, string _data, Action<GSCode> _callback)
	{
		GSCode code = cloudState();
		if (code == GSCode.SUCCESS)
		{
			if (GServiceSetting.isCloudSaveEncrypted && _data != null)
				_data = Convert.ToBase64String(m_isec.Encrypt(_data));

			if (!Services.CloudSave.Save(getAccountId(), _slotKey, _data))
				code = GSCode.TIME_OUT;
		}

		if (_callback != null)
			_callback(code);
	}

	public override void loadCloudData(string _key, Action<GSCode, string> _callback)
	{
		GSCode code = cloudState();
		string data = null;
		string stored = null;
		if (code == GSCode.SUCCESS && !Services.CloudSave.Load(getAccountId(), _key, out stored))
			code = GSCode.TIME_OUT;
		else if (code == GSCode.SUCCESS && !openCloudData(stored, out data))
			code = GSCode.ENCRYPTION_ERROR;

		if (_callback != null)
			_callback(code, data);
	}

	public override void deleteAllCloudData(Action<GSCode> _callback)
	{
		GSCode code = cloudState();
		if (code == GSCode.SUCCESS)
			Services.CloudSave.DeleteAll(getAccountId());

		if (_callback != null)
			_callback(code);
	}

	private GSCode cloudState()
	{
		if (!GServiceSetting.isCloudSave)
			return GSCode.NOT_SUPPORTED;

		return isLogined ? GSCode.SUCCESS : GSCode.NOT_LOGINED;
	}

	/// <summary>Reads a slot as stored; false when it is encrypted with another key or damaged.</summary>
	private bool openCloudData(string _stored, out string _data)
	{
		_data = _stored;
		if (!GServiceSetting.isCloudSaveEncrypted || string.IsNullOrEmpty(_stored))
			return true;

		try
		{
			return m_isec.TryDecrypt(Convert.FromBase64String(_stored), out _data);
		}
		catch (FormatException)
		{
			_data = null;
			return false;
		}
	}

	/// <summary>
	/// Another device wrote the signed-in user's slot: the change goes to GameAgent's listeners as a
	/// server change, with the values as the game saved them.
	/// </summary>
	private void onCloudSaveChanged(string _user, string _key, string _old, string _new)
	{
		if (_user != getAccountId())
			return;

		iCloudString value = new iCloudString();
		value.key = _key;
		openCloudData(_old, out value.oldValue);
		openCloudData(_new, out value.newValue);

		iCloudDataChanged change = new iCloudDataChanged();
		change.Reason = JCloudDataChangeReason.JCloudDataServerChange;
		change.ChangedValues = new iCloudString[] { value };
		GameAgent.Instance.invokeJCloudChanged(change);
	}
}
