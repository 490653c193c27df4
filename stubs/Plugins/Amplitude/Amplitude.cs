// Stand-in for the Amplitude analytics SDK: keeps the events, user properties and revenue it would upload.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Records every call in memory instead of sending it anywhere. init only stores the key, logEvent
/// and logRevenue append to the public Events and Revenue lists, and setUserProperty overwrites one
/// entry per property name in UserProperties.
/// </summary>
public class Amplitude
{
    public class LoggedEvent
    {
        public string Name;
        public IDictionary<string, object> Properties;
    }

    public class LoggedRevenue
    {
        public string ProductId;
        public int Quantity;
        public double Price;
    }

    private static Amplitude _instance;

    public static Amplitude Instance => _instance ?? (_instance = new Amplitude());

    /// <summary>Writes every call to the console when set.</summary>
    public bool logging;

    public string ApiKey { get; private set; }

    public bool TracksSessionEvents { get; private set; }

    public readonly List<LoggedEvent> Events = new List<LoggedEvent>();

    public readonly Dictionary<string, object> UserProperties = new Dictionary<string, object>();

    public readonly List<LoggedRevenue> Revenue = new List<LoggedRevenue>();

    public void init(string apiKey)
    {
        ApiKey = apiKey;
        Log("init");
    }

    public void trackSessionEvents(bool enabled)
    {
        TracksSessionEvents = enabled;
    }

    /// <summary>
    /// The properties are copied, so later changes to the caller's dictionary do not alter the event.
    /// </summary>
    public void logEvent(string evt, IDictionary<string, object> properties)
    {
        Events.Add(new LoggedEvent
        {
            Name = evt,
            Properties = properties == null ? null : new Dictionary<string, object>(properties)
        });
        Log("event " + evt);
    }

    public void logRevenue(string productId, int quantity, double price)
    {
        Revenue.Add(new LoggedRevenue { ProductId = productId, Quantity = quantity, Price = price });
        Log($"revenue {productId} x{quantity} at {price}");
    }

    public void setUserProperty(string property, int value)
    {
        UserProperties[property] = value;
    }

    public void setUserProperty(string property, float value)
    {
        UserProperties[property] = value;
    }

    public void setUserProperty(string property, string value)
    {
        UserProperties[property] = value;
    }

    private void Log(string message)
    {
        if (logging)
        {
            Debug.Log("Amplitude: " + message);
        }
    }
}
