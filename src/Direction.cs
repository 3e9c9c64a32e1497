/// <summary>
/// Four movement directions plus DEATH at 4 share one type; TOTAL is 5.
/// </summary>
public enum Direction
{
	UP,
	DOWN,
	LEFT,
	RIGHT,
	DEATH,
	TOTAL
}
