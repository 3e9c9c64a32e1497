/// <summary>
/// The panels UIManager opens by type; each scene registers the ones it holds.
/// </summary>
public enum UIPanelType
{
	MAIN,
	CHARACTER,
	GAME_OVER,
	NO_INTERNET_PROMPT,
	SETTING,
	WATCH_AD,
	REVIVE,
	TUTORIAL,
	FRAGMENT_UNLOCK,
	GACHA,
	STORE,
	SMALL_STORE,
	QUIT_PROMPT,
	PAUSE,
	IN_GAME,
	ACHIEVEMENT
}
