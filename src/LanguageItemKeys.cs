/// <summary>
/// Keys of the static labels (LanguageItem); each name is a key of the language files in
/// data/Languages.
/// </summary>
public enum LanguageItemKeys
{
	PLAY,
	STORE,
	CHARACTERS,
	ACHIEVEMENTS,
	SETTINGS,
	CREDITS,
	FOLLOW,
	LANGUAGE
}
