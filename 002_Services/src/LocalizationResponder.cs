/*
 * Switches the font of the TMP_Text on the same GameObject to match the current localization,
 * preferring fonts set in the inspector and falling back to LanguageManager defaults. The material
 * captured in Awake is reused, with its main texture replaced by the new font's atlas, so any
 * per-object material settings are kept.
 */
using UnityEngine;
using TMPro;

public class LocalizationResponder : MonoBehaviour
{
    Material fontMaterial;

    [SerializeField] TMP_FontAsset fontEnglish;
    [SerializeField] TMP_FontAsset fontRussian;

    TMP_Text tmpText;

    private void Awake()
    {
        tmpText = GetComponent<TMP_Text>();

        fontMaterial = tmpText.fontMaterial;
    }

    private void OnEnable()
    {
        LanguageManager.LanguageChanged += OnLanguageChanged;
        // Applies the current language at once, because changes raised while disabled were not
        // received.
        OnLanguageChanged();
    }

    private void OnDisable()
    {
        LanguageManager.LanguageChanged -= OnLanguageChanged;
    }

    public void OnLanguageChanged()
    {
        if (LocalizationService.Instance.Localization.Equals("English"))
        {
            if (fontEnglish == null)
            {
                tmpText.font = LanguageManager.Instance.fontEn;

            }
            else
            {
                tmpText.font = fontEnglish;
            }
        }
        else if (LocalizationService.Instance.Localization.Equals("Russian"))
        {
            if (fontRussian == null)
            {
                tmpText.font = LanguageManager.Instance.fontRu;

            }
            else
            {
                tmpText.font = fontRussian;
            }
        }

        fontMaterial.SetTexture("_MainTex", tmpText.font.material.mainTexture);

        tmpText.fontMaterial = fontMaterial;
    }
}
