/*
 * Registers a prioritized soundtrack playlist handle while enabled, destroying it on disable.
 */
using UnityEngine;

public class DefaultPlaylistOverride : MonoBehaviour {

	public SoundtrackObject Soundtrack;
	public float priority;

	PlaylistHandle handle;
	bool HasStarted = false;

	void Start() {
		// Unity calls OnEnable before Start, so the flag skips that first call.
		HasStarted = true;
		OnEnable();
	}

	void OnEnable() {
		if (HasStarted) {
			handle = Singleton<MasterAudioSoundtrackManager>.Instance.CreatePlaylistHandle();
			handle.Playlist = Soundtrack;
			handle.Priority = priority;
		}
	}
	void OnDisable() {
		if (handle != null) {
			handle.DestroyHandle();
		}
	}

}
