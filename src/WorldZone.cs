/*
 * Zone asset with availability, soundtrack and streaming priority. Its ID is the asset name, read
 * on every call in the editor but cached on first access during play.
 */
using UnityEngine;

	public class WorldZone : ScriptableObject {

		public WorldZoneAvailability Availability;
	
		public SoundtrackObject Soundtrack;
	
		public int StreamingPriority;

		private string id;

		public string ID {
		
			get {
			
				if (!Application.isPlaying) {
				
					return this.name;
				
				} else {
				
					if (id == null || id.Length == 0) {
                        id = this.name;
					}
				
					return id;
				}
			}
		
		}
	
	}
