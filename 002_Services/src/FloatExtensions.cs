/*
 * Formats a float with two decimals, e.g. 12.5 becomes "12.50".
 */
using UnityEngine;

public static class FloatExtensions
{
    #region Methods

    public static string ToCurrencyString(this float value)
    {
        return string.Format("{0:#.00}", value);
    }

    #endregion Methods
}
