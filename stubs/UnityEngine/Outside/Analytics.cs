// Stand-in for the analytics service (UnityEngine.Analytics): custom events are recorded in
// Analytics.Events (in the order sent) and printed instead of being uploaded.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult { Ok, InvalidData }

	public static class Analytics
	{
		public static readonly List<KeyValuePair<string, Dictionary<string, object>>> Events = new List<KeyValuePair<string, Dictionary<string, object>>>();

		public static AnalyticsResult CustomEvent(string customEventName)
		{
			return CustomEvent(customEventName, null);
		}

		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			if (string.IsNullOrEmpty(customEventName)) return AnalyticsResult.InvalidData;
			var data = eventData == null ? new Dictionary<string, object>() : new Dictionary<string, object>(eventData);
			Events.Add(new KeyValuePair<string, Dictionary<string, object>>(customEventName, data));
			System.Console.WriteLine("[Analytics] " + customEventName + string.Concat(data.Select(d => " " + d.Key + "=" + d.Value)));
			return AnalyticsResult.Ok;
		}
	}
}
