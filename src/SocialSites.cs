/// <summary>
/// Sites the player can follow. The names are part of the stored prefs keys ("FollowState_" +
/// site), so they must not be renamed; TOTAL is stored once all four are followed.
/// </summary>
public enum SocialSites
{
	FACEBOOK,
	TWITTER,
	INSTAGRAM,
	YOUTUBE,
	TOTAL
}
