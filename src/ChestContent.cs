/// <summary>
/// Three kinds of chest content, valued 0 to 2; TOTAL is 3, their count.
/// </summary>
public enum ChestContent
{
	COIN,
	ELIXIR,
	FRAGMENT,
	TOTAL
}
