using UnityEngine;

/// <summary>
/// Sends the game's analytics events: the ad bird, first purchases, treasure, the end of each game,
/// level milestones, revives and quitting.
/// </summary>
public class AnalyticsManager : MonoBehaviour
{
	public static AnalyticsManager instance;

	private void Awake()
	{
		// A copy made by a later menu load is destroyed and returns before it can replace
		// instance. The first one is kept across scenes.
		if (instance != null)
		{
			Destroy(gameObject);
			return;
		}

		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	public void ReportBirdShown()
	{
		Services.Analytics.Report("bird_shown");
	}

	public void ReportBirdClicked()
	{
		Services.Analytics.Report("bird_clicked");
	}

	public void FirstCharPurchase(int _playCount)
	{
		Services.Analytics.Report("first_char_purchase", "play_count", _playCount);
	}

	public void FirstFragmentCharPurchase(int _playCount)
	{
		Services.Analytics.Report("first_fragment_char_purchase", "play_count", _playCount);
	}

	public void ReportTreasureCollected(int _chestCount)
	{
		Services.Analytics.Report("treasure_collected", "chests", _chestCount);
	}

	public void EndGameReport(int _gold, int _levelReached, int _hintsUsed, CharacterID _character)
	{
		Services.Analytics.Report("end_game", "gold", _gold, "level", _levelReached, "hints", _hintsUsed, "character", _character);
	}

	public void ReportProgressLevel(int _level)
	{
		Services.Analytics.Report("progress_level", "level", _level);
	}

	public void ReportReviveAt(int _level)
	{
		Services.Analytics.Report("revive", "level", _level);
	}

	public void ReportPlayerQuit()
	{
		Services.Analytics.Report("player_quit");
	}
}
