/*
 * Same grouping for long values: currency format with no decimals, an empty symbol and spaces,
 * e.g. 9876543 gives "9 876 543".
 */
using System.Globalization;
using UnityEngine;

public static class LongExtensions
{
    #region Methods

    public static string ToCurrencyString(this long value)
    {
        NumberFormatInfo info = new NumberFormatInfo();
        info.CurrencyGroupSeparator = " ";
        info.CurrencySymbol = string.Empty;

        return value.ToString("C0", info);
    }

    #endregion Methods
}
