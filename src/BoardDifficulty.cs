/// <summary>
/// Difficulty levels valued BEGINNER 0, ADVANCED 1, INTERMEDIATE 2, EXPERT 3; TOTAL is 4.
/// </summary>
public enum BoardDifficulty
{
	BEGINNER,
	ADVANCED,
	INTERMEDIATE,
	EXPERT,
	TOTAL
}
