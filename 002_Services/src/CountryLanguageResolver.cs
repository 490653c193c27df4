using System.Globalization;
using UnityEngine;

/// <summary>
/// Gives the country of the device's regional settings when the server does not know it.
/// </summary>
public class CountryLanguageResolver : MonoBehaviour
{
    public string Resolve()
    {
        return RegionInfo.CurrentRegion.TwoLetterISORegionName;
    }
}
