/*
 * Formats an int with spaces between thousands and no symbol or decimals, e.g. 1234567 gives "1
 * 234 567".
 */
using System.Globalization;
using UnityEngine;

public static class IntExtensions
{
    #region Methods

    public static string ToCurrencyString(this int value)
    {
        NumberFormatInfo info = new NumberFormatInfo();
        info.CurrencyGroupSeparator = " ";
        info.CurrencySymbol = string.Empty;

        return value.ToString("C0", info);
    }

    #endregion Methods
}
