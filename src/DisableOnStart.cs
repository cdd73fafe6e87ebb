using UnityEngine;

/// <summary>
/// Deactivates its own object on its first Start. Start runs only once, so later re-activations
/// stay active.
/// </summary>
public class DisableOnStart : MonoBehaviour {

	// Use this for initialization
	void Start () {
		this.transform.gameObject.SetActive(false);
	}
}
