// Stand-in for Unity's UnityEngine.Analytics (UnityEngine.UnityAnalyticsModule): events are recorded in memory and logged, nothing is sent.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok, NotInitialized, AnalyticsDisabled }

    public static class Analytics
    {
        public class RecordedEvent
        {
            public string name;
            public Dictionary<string, object> data;
        }

        // Read by tests; cleared by EngineLoop.Reset.
        public static readonly List<RecordedEvent> recordedEvents = new List<RecordedEvent>();

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            var data = eventData == null ? new Dictionary<string, object>() : new Dictionary<string, object>(eventData);
            recordedEvents.Add(new RecordedEvent { name = customEventName, data = data });
            var parts = new List<string>();
            foreach (var kv in data) parts.Add(kv.Key + "=" + kv.Value);
            Debug.Log("Analytics.CustomEvent " + customEventName + " {" + string.Join(", ", parts) + "}");
            // Always Ok here; Unity's call can give other results, such as NotInitialized or
            // AnalyticsDisabled.
            return AnalyticsResult.Ok;
        }

        internal static void ResetState() => recordedEvents.Clear();
    }
}
