/// <summary>
/// Kinds of pooled objects; each pooled prefab's PoolableItem carries one.
/// </summary>
public enum PoolObjectID
{
	COIN,
	MELEE_BOLT,
	RANGE_BOLT,
	GHOST,
	BIG_GHOST
}
