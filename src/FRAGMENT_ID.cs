/// <summary>
/// Seven fragment kinds valued 0 to 6; TOTAL is 7, their count.
/// </summary>
public enum FRAGMENT_ID
{
	BEAR_FRAGMENT,
	VAMPIRE_FRAGMENT,
	CAVEMAN_FRAGMENT,
	SINGER_FRAGMENT,
	WITCH_F0RAGMENT,
	SQUAREBOT_FRAGMENT,
	PINO_FRAGMENT,
	TOTAL
}
