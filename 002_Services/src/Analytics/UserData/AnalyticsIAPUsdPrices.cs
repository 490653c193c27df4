/*
 * Keeps an editor-created asset that pairs in-app purchase items with USD prices; GetPrice walks
 * the Prices array in order, so if an item is listed twice the first entry wins.
 */
using System;
using UnityEngine;

namespace Analytics.UserData
{
    [CreateAssetMenu(fileName = "AnalyticsIAPUsdPrices", menuName = "ScriptableObjects/IAP Prices in USD")]
    public class AnalyticsIAPUsdPrices : ScriptableObject
    {
        public AnalyticsIAPUsdPrice[] Prices;

        public float GetPrice(EIAPItem item)
        {
            foreach (AnalyticsIAPUsdPrice price in Prices)
            {
                if (price.IAP == item)
                {
                    return price.Price;
                }
            }
            
            // An item with no entry logs a warning and reads as a price of 0.
            Debug.LogWarning("Not contains price for IAP " + item + " in AnalyticsIAPUsdPrices");
            return 0f;
        }
    }

    [Serializable]
    public class AnalyticsIAPUsdPrice
    {
        public EIAPItem IAP;
        public float Price;
    }
}
