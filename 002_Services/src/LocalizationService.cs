using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's texts by key, read once from the strings file (Resources/Localization/strings,
/// one "key=value" a line). Keys ignore letter case, so "vehicle_name_Jeep" and
/// "vehicle_name_jeep" reach the same text; an unknown key gives the key back.
/// </summary>
public class LocalizationService
{
    private const string STRINGS_PATH = "Localization/strings";

    private static LocalizationService _instance;

    public static LocalizationService Instance
    {
        get { return _instance ?? (_instance = new LocalizationService()); }
    }

    /// <summary>
    /// The current language's name; only the fonts follow it, as one strings file ships.
    /// </summary>
    public string Localization { get; set; } = "English";

    private readonly Dictionary<string, string> _texts = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

    private LocalizationService()
    {
        foreach (string line in Resources.Load<TextAsset>(STRINGS_PATH).text.Split('\n'))
        {
            int separator = line.IndexOf('=');
            if (separator > 0 && !line.StartsWith("#"))
            {
                _texts[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).TrimEnd('\r');
            }
        }
    }

    public string GetTextByKey(string key)
    {
        string text;
        return key != null && _texts.TryGetValue(key, out text) ? text : key;
    }
}
