using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Reports the game's custom analytics events: each one is kept in ReportedEvents and written to
/// the log.
/// </summary>
public class KontagentAnalyticsService : Singleton<KontagentAnalyticsService>, IUpsightAnalyticsService
{
	private readonly List<CustomEvent> Reported = new List<CustomEvent>();

	public IList<CustomEvent> ReportedEvents
	{
		get { return Reported.AsReadOnly(); }
	}

	public void ReportCustomEvent(string name, string st1 = null, string st2 = null, string st3 = null, int? value = null, int? level = null, string jsonData = null)
	{
		var customEvent = new CustomEvent(name, st1, st2, st3, value, level, jsonData);
		Reported.Add(customEvent);
		Debug.Log("Analytics event: " + customEvent);
	}

	public class CustomEvent
	{
		public readonly string Name, St1, St2, St3, JsonData;
		public readonly int? Value, Level;

		public CustomEvent(string name, string st1, string st2, string st3, int? value, int? level, string jsonData)
		{
			Name = name;
			St1 = st1;
			St2 = st2;
			St3 = st3;
			Value = value;
			Level = level;
			JsonData = jsonData;
		}

		/// <summary>
		/// The values that were given, in order; null ones are left out.
		/// </summary>
		public override string ToString()
		{
			return string.Join(" ", new object[] { Name, St1, St2, St3, Value, Level, JsonData }.Where(o => o != null));
		}
	}
}
