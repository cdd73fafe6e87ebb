using UnityEngine;

namespace com.cyvetro.services {
	/// <summary>
	/// Google Analytics screens and events, written to the log.
	/// </summary>
	public class GoogleAnalyticsService {
		public void LogScreen(string screen) {
			Debug.Log("Google Analytics screen: " + screen);
		}

		public void LogEvent(string category, string action, string label, long? value) {
			Debug.Log("Google Analytics event: " + category + " " + action + " " + label + " " + value);
		}
	}
}
