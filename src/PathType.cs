/// <summary>
/// Route pieces drawn on a tile. Kept global so it is not taken for DOTween's enum of that name.
/// </summary>
public enum PathType
{
	NULL,
	STRAIGHT,
	TURN,
	END,
	POINT
}
