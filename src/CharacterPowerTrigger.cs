/// <summary>
/// Six trigger points for character powers, valued 0 to 5; TOTAL is 6.
/// </summary>
public enum CharacterPowerTrigger
{
	PRE_GAME,
	BOARD_CLEAR,
	END_GAME,
	COIN_PICKUP,
	ELIXIR_USE,
	GHOST_KILL,
	TOTAL
}
