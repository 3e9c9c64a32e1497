/// <summary>
/// Five game phases valued 0 to 4, with LOADING as the default; TOTAL is 5.
/// </summary>
public enum GameState
{
	LOADING,
	PLAYING,
	PAUSED,
	TRANSITIONING,
	ENDED,
	TOTAL
}
