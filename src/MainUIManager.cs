using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Main menu UI: back key closes the current panel or returns to main, and asks before quitting
/// from the main panel.
/// </summary>
public class MainUIManager : UIManager
{
    bool _quitAlready;
	void Update()
	{
		if (Input.GetKeyDown (KeyCode.Space))
		{
			MainManager.instance.adBird.SetUpAdBird ();
		}

#if UNITY_EDITOR
		if (Input.GetKeyDown (KeyCode.Alpha1))
		{
			PlayerData.instance.playerGold += 300;
		}
#endif

		// No back-key handling while a purchase is shown or panels are moving.
		if (isShowingPurchase || isTransitioning) return;

		if (_curActivePanel != null && canReturn) {
			if (Input.GetKeyDown (KeyCode.Escape) && _curActivePanel.panelType != UIPanelType.MAIN) {
				if (havePrompt) {
					ClosePromptPanel ();
				} else if (_curActivePanel.panelType == UIPanelType.SETTING) {
					SoundManager.instance.PlaySFX (AudioID.CLICK_02);
					_curActivePanel.ClosePanel ();
				} else if (_curActivePanel.panelType == UIPanelType.GACHA || _curActivePanel.panelType == UIPanelType.FRAGMENT_UNLOCK) {
					SoundManager.instance.RaiseBGMVolume ();
					SoundManager.instance.PlaySFX (AudioID.CLICK_02);
					_curActivePanel.ClosePanel ();
				} else if (_curActivePanel.panelType == UIPanelType.SMALL_STORE) {
					SoundManager.instance.PlaySFX (AudioID.CLICK_02);
					_curActivePanel.ClosePanel ();
					_curActivePanel = GetUIPanel (UIPanelType.CHARACTER);
				} else if (_curActivePanel.panelType == UIPanelType.WATCH_AD) {
					WatchAdPanel panel = GetUIPanel (UIPanelType.WATCH_AD) as WatchAdPanel;
					panel.OnClickBack ();
					// The watch-ad panel is reached from the main panel, so main becomes active
					// again after going back.
					_curActivePanel = GetUIPanel(UIPanelType.MAIN);
				} else {
					SoundManager.instance.PlaySFX (AudioID.CLICK_02);
					_curActivePanel.ClosePanel ();
					// Any panel without its own rule returns straight to main.
					OpenPanel (UIPanelType.MAIN);
				}
			} else if (Input.GetKeyDown (KeyCode.Escape) && _curActivePanel.panelType == UIPanelType.MAIN && !_quitAlready) {
				// Only the OK answer passes true; cancel leaves the game running and lets the
				// dialog be raised again.
				PluginAgent.Instance.callDialogBox("Quit", "Are you sure?", "OK", "CANCEL", new System.Action<bool>(onExitCallback), true);
			}
		}
	}

	void onExitCallback(bool cond)
	{
		if (cond) {
			// Blocks another quit dialog while the scene is being unloaded.
			_quitAlready = true;
			AnalyticsManager.instance.ReportPlayerQuit ();
			LoadingManager.instance.GoToQuit ();
		}
	}
}
