// Stands in for the Facebook SDK for Unity (sign-in and app events): never initialized, never logged in.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn { get; private set; }

        /// <summary>
        /// Nothing leaves the machine: the event is written to the log only.
        /// </summary>
        public static void LogAppEvent(string logEvent, float? valueToSum, Dictionary<string, object> parameters)
        {
            Debug.Log("FB stand-in: app event " + logEvent + " not sent (not initialized)");
        }
    }
}
