/// <summary>
/// Result codes for in-app purchases, in three numeric bands: client 0 to 5, server 101 to 112, and
/// plugin 1013 to 1024. SERVER_OUT_EMPTY is listed with the server codes but valued 1025, just past
/// the plugin band. Because every value is explicit, inserting a member never shifts the existing
/// ones, and SUCCESS, at 0, is the default.
/// </summary>
public enum IAPCode
{

	/* Client Side IAP Code */
	SUCCESS								= 0,
	VERIFY_FAIL                         = 1,
	VERIFY_APPID_NOT_MATCH              = 2,
	VERIFY_DATABASE_ERROR               = 3,
	ITEM_ALREADY_PURCHASED              = 4,
	APPLE_SERVER_ERROR					= 5,

	/* Server Side IAP Code */
	SERVER_NO_GAME						=   101,
	SERVER_IN_UNDEFINED					=   102,
	SERVER_IN_EMPTY						=   103,
	SERVER_IN_DECRYPT					=   104,
	SERVER_IN_JSON						=   105,
	SERVER_IN_MALFORM					=   106,
	SERVER_OUT_ENCRYPT					=   107,
	SERVER_DOWN							=   110,
	SERVER_URI_NOTFOUND					=   111,
	SERVER_VERSION_OUTDATE				=   112,
	SERVER_OUT_EMPTY					=  1025,

	/* Plugin Side IAP Code */

	CLIENT_ERROR						=  1013,
	CLIENT_DECRYPT						=  1014,
	INITIALIZATION_INCOMPLETE			=  1015,
	INTERNET_CONNECTION					=  1016,
	PRODUCTS_ALREDY_LOADED				=  1017,
	PRODUCTS_NOTYET_LOADED				=  1018,
	PLUGIN_ERROR_MSG					=  1019,
	IAP_NOT_ENABLE						=  1020,
	DEVELOPER_PAYLOAD_NOTMACH			=  1021,
	PLAYER_CANCEL						=  1022,
	IAP_NULL_RESULT						=  1023,
	CONSUME_ERROR						=  1024
}
