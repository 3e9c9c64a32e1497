using System;
using UnityEngine;

/// <summary>
/// The ad plugin's front end: rewarded video ads with a result callback, interstitials and the
/// cross promotion.
/// </summary>
public class SSAgent : MonoBehaviour
{
	private static SSAgent m_instance;

	/// <summary>Reading Instance creates the agent on first use.</summary>
	public static SSAgent Instance
	{
		get
		{
			createInstanceIfNeeded();
			return m_instance;
		}
	}

	public static void createInstanceIfNeeded()
	{
		if (!m_instance)
		{
			m_instance = PluginAgent.GetPluginObject().AddComponent<SSAgent>();
		}
	}

	public void showInterstitials(string _placementId)
	{
		Services.AdNetwork.Show(_placementId, null);
	}

	public void showCrossPromotion()
	{
		Services.AdNetwork.Show("CrossPromotion", null);
	}

	/// <summary>
	/// False when no ad can be shown, and then onFinished is not called; otherwise onFinished gets
	/// whether the ad was watched to the end.
	/// </summary>
	public bool showVideoAds(string _placementId, Action<bool> _onFinished)
	{
		return Services.AdNetwork.Show(_placementId, _onFinished);
	}
}
