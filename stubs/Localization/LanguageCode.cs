// Stand-in for the Localization package's LanguageCode: the languages the game offers; each
// name is also the name of its language file.
public enum LanguageCode
{
    EN,
    ID,
    IT,
    DE
}
