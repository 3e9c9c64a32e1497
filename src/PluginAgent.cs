using System;
using UnityEngine;

/// <summary>
/// The plugin's native side: the device's dialog box. Also finds the "Plugins" object that the
/// plugin agents share.
/// </summary>
public class PluginAgent : MonoBehaviour
{
	private static PluginAgent m_instance;

	/// <summary>Reading Instance creates the agent on first use.</summary>
	public static PluginAgent Instance
	{
		get
		{
			if (!m_instance)
			{
				m_instance = GetPluginObject().AddComponent<PluginAgent>();
			}
			return m_instance;
		}
	}

	/// <summary>
	/// The scene's "Plugins" object, or a new one, kept across scene loads like GameAgent's.
	/// </summary>
	public static GameObject GetPluginObject()
	{
		GameObject go = GameObject.Find("Plugins");
		if (go == null)
		{
			go = new GameObject("Plugins");
		}
		DontDestroyOnLoad(go);
		return go;
	}

	/// <summary>
	/// Shows a two-button dialog; onResult gets true for the OK button, false for cancel.
	/// </summary>
	public void callDialogBox(string _title, string _message, string _okLabel, string _cancelLabel, Action<bool> _onResult, bool _cancelable)
	{
		Services.NativeDialog.Show(_title, _message, _okLabel, _cancelLabel, _onResult);
	}
}
