/// <summary>
/// Board themes. Values 0 to 4 are the five themes the boards cycle through; DIAMOND is the set of
/// the bonus and extra-timer boards.
/// </summary>
public enum TileSetType
{
	FOREST,
	VOLCANO,
	ARTIC,
	TEMPLE,
	CAVE,
	DIAMOND
}
