// TEMPORARY signature skeleton (issue 3); replaced by the real stand-in, then deleted.
public static class Language {
  public static string Get(string key) { return key; }
  public static LanguageCode CurrentLanguage() { return LanguageCode.EN; }
  public static bool SwitchLanguage(LanguageCode code) { return true; }
}
public enum LanguageCode { N, EN, ID, IT, DE }
