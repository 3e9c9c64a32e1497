/// <summary>
/// Four cases for which of old and new data exist; default 0 is HAVE_TWO_DATA.
/// </summary>
public enum DataAvailability
{
	HAVE_TWO_DATA,
	HAVE_OLD_DATA,
	HAVE_NEW_DATA,
	DONT_HAVE_DATA
}
