/*
 * Flips a debug flag on each click and applies it to the debugOn animator bool, but only when
 * debugTools is assigned.
 */
using UnityEngine;

public class DebugToggle : MonoBehaviour {

	public GameObject debugTools;
	private bool debug;
	public AnimParameterSelector debugOn;
	
	public void Clicked(){

		debug = !debug;
		if (debugTools != null) {
			debugOn.ApplyBool(debug);
		}
	}
}
