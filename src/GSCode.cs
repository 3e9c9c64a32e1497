/// <summary>
/// Eleven result codes with SUCCESS as 0, which is also the default unset value.
/// </summary>
public enum GSCode
{
	SUCCESS,
	FAIL,
	NOT_LOGINED,
	LOGGING_IN,
	EXCEED_LOGIN_LIMIT,
	ALREADY_REPORTED,
	BAD_INPUT,
	TIME_OUT,
	ENCRYPTION_ERROR,
	NOT_SUPPORTED,
	ICLOUD_DISABLED
}
