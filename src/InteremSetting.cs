/*
 * Starts a load at the saved checkpoint: it sets that checkpoint as the spawn, activates its
 * level's scene node, triggers loading and holds a fade handle until loading ends.
 */
using UnityEngine;
using System.Collections;

public class InteremSetting : MonoBehaviour {

	private LoadingHandle handle;
	// Use this for initialization
	void Start () {
		Singleton<GameController>.Instance.PlayerStateManager.SetSpawn (PlayerProfileManager.Instance.Current.GetCheckpoint ());
		Singleton<GameController>.Instance.SceneGraphManager.ActivateNode (PlayerProfileManager.Instance.Current.GetCheckpoint ().Level);
		Singleton<GameController>.Instance.SceneGraphManager.TriggerLoad ();
		handle = Singleton<LoadingManager>.Instance.CreateFadeHandle ();

		this.RescheduleCoroutine ("ScheduleTrigger");
	}

	IEnumerator ScheduleTrigger () {
		// Polls once per frame; destroying the object then disables it, and OnDisable releases the
		// fade handle.
		while(Singleton<GameController>.Instance.SceneGraphManager.Loading) { 
			yield return null;
		}
		Destroy (gameObject);
	}

	void OnDisable() {
		if(handle != null) {
			handle.DestroyHandle ();
		}
	}
}
