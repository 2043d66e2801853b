/*
 * Keeps one loaded language file at a time and remembers the choice in PlayerPrefs. The file is
 * loaded lazily from the stored choice on the first lookup, and SwitchLanguage replaces it.
 */
using System.Collections.Generic;
using Assets.Scripts.Utilities;
using UnityEngine;

public static class Language
{
    public const string DEFAULT_LANGUAGE = "EN";

    private const string LANGUAGE_PREFS_KEY = "PlayerPrefs.Language";

    private const string LANGUAGE_FILES_PATH = "Languages/";

    /// <summary>
    /// Only codes in this list are accepted. Any other stored or requested code falls back to EN.
    /// </summary>
    public static List<string> languageFilter = new List<string> { DEFAULT_LANGUAGE, "RU" };

    private static LanguageFile _file;

    private static LanguageFile File
    {
        get
        {
            if (_file == null)
            {
                SwitchLanguage(CurrentLanguage());
            }
            return _file;
        }
    }

    public static string CurrentLanguage()
    {
        string language = PlayerPrefs.GetString(LANGUAGE_PREFS_KEY, DEFAULT_LANGUAGE);
        return languageFilter.Contains(language) ? language : DEFAULT_LANGUAGE;
    }

    public static void SwitchLanguage(string language)
    {
        if (!languageFilter.Contains(language))
        {
            language = DEFAULT_LANGUAGE;
        }
        // Loads the resource by path, for example Languages/RU, and only then saves the code.
        _file = new LanguageFile(ResourceManager.GetLanguageFile(LANGUAGE_FILES_PATH + language).text);
        PlayerPrefs.SetString(LANGUAGE_PREFS_KEY, language);
    }

    public static string Get(string key, string sheet)
    {
        string text;
        // A missing text returns the key itself, so untranslated keys show up as keys.
        return File.TryGet(sheet, key, out text) ? text : key;
    }

    public static string Get(string key)
    {
        string text;
        // Without a sheet, the key is searched for in every sheet.
        return File.TryGet(null, key, out text) ? text : key;
    }

    public static bool Has(string key, string sheet)
    {
        string text;
        return File.TryGet(sheet, key, out text);
    }
}
