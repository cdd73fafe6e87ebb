using UnityEngine;

/// <summary>
/// Has no behaviour of its own. Its presence on an object is its only effect.
/// </summary>
public class DontHide : MonoBehaviour {

	// Use this for initialization
	void Start () {
	

	}
	
	// Update is called once per frame
	void Update () {

	}
}
