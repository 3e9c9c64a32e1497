/*
 * Keeps a single ad manager alive across scene loads and rations interstitials. Each request
 * decrements a counter, and only every third request shows anything: a cross-promotion the first
 * time, regular interstitials after that.
 */
using UnityEngine;

public class AdManager : MonoBehaviour
{
	public static AdManager instance;
	
	public const string ReviveAdPlacementID = "Revive";
	public const string BirdAdPlacementID = "Bird";
	public const string GameOverAdPlacementID = "Game_Over";
	public const string InterstitialPlacementID = "Interstitials";

	private const int _resetAdCounter = 3;
	private bool _shownCrossPromotion;

	public int _adCounter = _resetAdCounter;
	
	private void Awake()
	{
		// A copy created by a later scene load destroys itself and keeps the first instance.
		if (instance != null)
		{
			Destroy(gameObject);
		}
		else
		{
			instance = this;
			DontDestroyOnLoad(gameObject);
			SSAgent.createInstanceIfNeeded();
		}
	}

	public void ShowInterstitialAd()
	{
		// Starting from 3, calls one and two only decrement; call three reaches 0, resets the
		// counter to 3 and shows an ad.
		_adCounter--;
		if (_adCounter <= 0)
		{
			_adCounter = _resetAdCounter;
			if(_shownCrossPromotion)
				SSAgent.Instance.showInterstitials(InterstitialPlacementID);
			else
			{
				SSAgent.Instance.showCrossPromotion();
				_shownCrossPromotion = true;
			}
		}
	}
}
