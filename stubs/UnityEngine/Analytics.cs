// Stand-in for the engine's UnityEngine.Analytics service: records each custom event instead of sending it.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    /// <summary>
    /// Events are kept with a copy of their data and never sent; the result is always Ok.
    /// </summary>
    public enum AnalyticsResult { Ok }

    public static class Analytics
    {
        public static List<KeyValuePair<string, Dictionary<string, object>>> events = new List<KeyValuePair<string, Dictionary<string, object>>>();

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            var copy = eventData == null ? new Dictionary<string, object>() : new Dictionary<string, object>(eventData);
            events.Add(new KeyValuePair<string, Dictionary<string, object>>(customEventName, copy));
            return AnalyticsResult.Ok;
        }
    }
}
