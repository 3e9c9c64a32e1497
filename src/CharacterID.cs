/// <summary>
/// Twenty-eight characters valued 0 to 27 in declared order; TOTAL is 28, their count.
/// </summary>
public enum CharacterID
{
	CAVE_BOY,
	CAVE_GIRL,
	CAVE_BABY,
	OCTOPUS,
	SPACE_SUIT,
	SPACE_ROBOT,
	DINOSAUR,
	PENGUIN,
	RABBIT,
	MUMMY,
	ORC,
	FAIRY,
	CACTUS,
	GINGERBREAD,
	SLEEPY,
	BOXER,
	CLOWN,
	SNOWMAN,
	DRAGON,
	ZOMBIE,
	DEMON,
	PINOCHIO,
	BEAR,
	VAMPIRE,
	SINGER,
	SQUARE_BOT,
	WITCH,
	CAVEMAN,
	TOTAL
}
