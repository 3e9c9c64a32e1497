/// <summary>
/// Seven character groupings valued 0 to 6; unlike its neighbours it has no TOTAL.
/// </summary>
public enum CharacterSortID
{
	CAVE_PEOPLES,
	MONSTERS,
	MODERN_HUMANS,
	FANTASY,
	ANIMALS,
	NON_LIFE,
	SCI_FI
}
