// Stands in for the app store's in-app billing: a purchase answers unpaid unless a test sets PaysPurchases.
using System;
using UnityEngine;

namespace Billing
{
    public static class AppStore
    {
        /// <summary>
        /// Whether the store answers "paid"; only a test sets it.
        /// </summary>
        public static bool PaysPurchases { get; set; }

        /// <summary>
        /// Asks the store to buy the product and reports whether it was paid.
        /// </summary>
        public static void Purchase(string productId, Action<bool> onFinished)
        {
            Debug.Log("AppStore: purchase of " + productId + (PaysPurchases ? " paid" : " unpaid"));
            onFinished(PaysPurchases);
        }
    }
}
