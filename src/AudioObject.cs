/*
 * Plays or stops the sound group named after this asset at a transform through MasterAudio,
 * skipping both while the app shuts down.
 */
using UnityEngine;

public class AudioObject : ScriptableObject {

	string id;
	
	public string GetName() {
		if (string.IsNullOrEmpty(id)) {
			id = this.name;
		}
		return id;
	}
	
	public void Play(Transform origin) {
		if (!MasterAudio.AppIsShuttingDown) {
			MasterAudio.PlaySound3DAtTransform(GetName(), origin);
		}
	}
	
	public void Stop(Transform origin) {
		if (!MasterAudio.AppIsShuttingDown) {
			MasterAudio.StopSoundGroupOfTransform(origin, GetName());
		}
	}
}
