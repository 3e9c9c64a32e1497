/// <summary>
/// Tile kinds. The number of each kind before DISABLED is its index in every tile set's tileInfo.
/// </summary>
public enum NodeTypes
{
	NORMAL_1,
	NORMAL_2,
	NORMAL_3,
	NORMAL_4,
	DISABLED,
	END
}
