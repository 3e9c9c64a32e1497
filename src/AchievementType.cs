/// <summary>
/// Names sixteen achievement kinds, valued 0 to 15; TOTAL takes 16, their count.
/// </summary>
public enum AchievementType
{
	COIN_PICKUP,
	LEVELS_PASSED,
	TILES_PASSED,
	GHOST_KILLED,
	KEY_PICKED,
	USE_ELIXIR,
	CHARACTER_UNLOCKED,
	DEATH_COUNT,
	REVIVE_COUNT,
	FOREST_PASSED,
	VOLCANO_PASSED,
	ARTIC_PASSED,
	TEMPLE_PASSED,
	BONUS_PASSED,
	PLAY_COUNT,
	WATCH_ADS,
	TOTAL
}
