// Stand-in for the Localization package's Language class: keeps the chosen language in
// PlayerPrefs and gives the text of a key in that language, read from the game's language file
// <dataPath>/Languages/<CODE>.json (a flat JSON object of key to text).
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

public static class Language
{
    const string PrefsKey = "Language";

    static string loadedFile;
    static Dictionary<string, string> texts;

    /// <summary>The chosen language; English until one is chosen.</summary>
    public static LanguageCode CurrentLanguage()
    {
        return (LanguageCode)Enum.Parse(typeof(LanguageCode), PlayerPrefs.GetString(PrefsKey, "EN"));
    }

    public static void SwitchLanguage(LanguageCode code)
    {
        PlayerPrefs.SetString(PrefsKey, code.ToString());
    }

    /// <summary>The key's text in the current language, or the key itself if the file lacks it.</summary>
    public static string Get(string key)
    {
        string file = Path.Combine(Application.dataPath, "Languages", CurrentLanguage() + ".json");
        if (file != loadedFile)
        {
            texts = JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(file));
            loadedFile = file;
        }
        string text;
        return texts.TryGetValue(key, out text) ? text : key;
    }
}
