/*
 * Rewrites the header's total distance and localized meters unit every real-time second, so both a
 * new total and a language change appear without any explicit refresh call.
 */
using ZaldeTra.Localization;
using System.Collections;
using TMPro;
using UnityEngine;

public class AdventureScreenHeader : MonoBehaviour
{
    public TextMeshProUGUI distanceText;

    void Start()
    {
        StartCoroutine(UpdateForLocalize());
    }

    IEnumerator UpdateForLocalize()
    {
        while (true)
        {
            int totalDistance = GamePreferences.Instance.GetTotalDistance();
            distanceText.text = totalDistance.FormatToString() + LocalizationService.Instance.GetTextByKey(key: "unit_meters");
            yield return new WaitForSecondsRealtime(1);
        }
    }
}
