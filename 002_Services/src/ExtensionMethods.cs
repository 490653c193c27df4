/// <summary>
/// Number and time formats, and the text keys of the game's enums (they match the strings file).
/// </summary>
public static class ExtensionMethods
{
    /// <summary>
    /// Thousands grouped with spaces, as IntExtensions.ToCurrencyString: 12345 gives "12 345".
    /// </summary>
    public static string FormatToString(this int value)
    {
        return value.ToCurrencyString();
    }

    /// <summary>
    /// A countdown with two digits each: 1, 5, 9 gives "01:05:09".
    /// </summary>
    public static string FormatTime(this int hours, int minutes, int seconds)
    {
        return string.Format("{0:00}:{1:00}:{2:00}", hours, minutes, seconds);
    }

    public static string GetLocalizedName(this ELevel level)
    {
        return LocalizationService.Instance.GetTextByKey("level_name_" + level.ToString().ToLowerInvariant());
    }

    public static string GetLocalizationKey(this ERank rank)
    {
        return "rank_" + rank.ToString().ToLowerInvariant();
    }

    public static string GetLocalizedName(this ERank rank)
    {
        return LocalizationService.Instance.GetTextByKey(rank.GetLocalizationKey());
    }

    public static string GetLocalizedVehicleName(this EVehicleType vehicleType)
    {
        return LocalizationService.Instance.GetTextByKey("vehicle_name_" + vehicleType.ToString().ToLowerInvariant());
    }

    /// <summary>
    /// The store's product id of the item, e.g. "vipsubscription".
    /// </summary>
    public static string GetKey(this EIAPItem item)
    {
        return item.ToString().ToLowerInvariant();
    }
}
