/// <summary>
/// Obstacle kinds with NONE as 0, the default for any unset field; TOTAL is 4.
/// </summary>
public enum BoardObstacleType
{
	NONE,
	KEY,
	GHOST,
	EXTRA_TIMER,
	TOTAL
}
