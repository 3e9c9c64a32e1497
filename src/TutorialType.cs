/// <summary>
/// Tutorial steps TutorialManager runs; NULL means none is running.
/// </summary>
public enum TutorialType
{
	NULL,
	BASIC_1,
	BASIC_2,
	BASIC_3,
	BASIC_4,
	KEY,
	GHOST,
	ELIXIR,
	ELIXIR_2,
	ELIXIR_3
}
