using System;
using TMPro;
using UnityEngine;

/// <summary>
/// Holds the shared fonts of each language and tells the texts when the language changes.
/// </summary>
public class LanguageManager : MonoBehaviour
{
    public static event Action LanguageChanged;

    public static LanguageManager Instance { get; private set; }

    public TMP_FontAsset fontEn;
    public TMP_FontAsset fontRu;

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Called by the language buttons with "English" or "Russian".
    /// </summary>
    public void SetLanguage(string language)
    {
        LocalizationService.Instance.Localization = language;
        LanguageChanged?.Invoke();
    }
}
