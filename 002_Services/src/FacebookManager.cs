using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;

/// <summary>
/// The game's door to the Facebook SDK: sign-in state and app events.
/// </summary>
public class FacebookManager : MonoBehaviour
{
    public static FacebookManager instance { get; private set; }

    private void Awake()
    {
        instance = this;
    }

    public bool IsLoggedIn()
    {
        return FB.IsLoggedIn;
    }

    public void LogFacebookEvent(string logEvent, Dictionary<string, object> eventParams)
    {
        FB.LogAppEvent(logEvent, null, eventParams);
    }
}
