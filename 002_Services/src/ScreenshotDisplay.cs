/*
 * A singleton view. Display writes the localized level name and an already formatted distance
 * string into its two texts.
 */
using TMPro;
using UnityEngine;

/// <summary>
/// The level and distance printed on the shareable game-over screenshot.
/// </summary>
public class ScreenshotDisplay : MonoSingleton<ScreenshotDisplay>
{
    /// <summary>
    /// An immutable pair, so a caller builds a new one for each display.
    /// </summary>
    public class ScreenshotDisplayData
    {
        public ScreenshotDisplayData(ELevel level, string distanceText)
        {
            Level = level;
            DistanceText = distanceText;
        }

        public ELevel Level { get; }

        public string DistanceText { get; }
    }

    [SerializeField]
    private TextMeshProUGUI _levelText;
    [SerializeField]
    private TextMeshProUGUI _distanceText;

    public void Display(ScreenshotDisplayData data)
    {
        _levelText.text = data.Level.GetLocalizedName();
        _distanceText.text = data.DistanceText;
    }
}
