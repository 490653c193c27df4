/*
 * A singleton component holding references to the VIP settings and USD price assets.
 */
using Analytics.UserData;

namespace ScriptableObjects
{
    public class ScriptableObjectHolder : MonoSingleton<ScriptableObjectHolder>
    {
        public VipPreferences VipSettings;
        public AnalyticsIAPUsdPrices AnalyticsIAPUsdPrices;
    }
}
