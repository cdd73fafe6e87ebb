using UnityEngine;

namespace com.cyvetro.services {
	/// <summary>
	/// The average frame rate since the tracker started, measured in real time.
	/// </summary>
	public class PerformanceTracker : MonoBehaviour {
		private int Frames;
		private float Seconds;

		public float AverageFPS {
			get { return Seconds > 0f ? Frames / Seconds : 0f; }
		}

		void Update() {
			Frames++;
			Seconds += Time.unscaledDeltaTime;
		}
	}
}
