/*
 * Unlocks the golden ticket on the current player profile whenever Click is called.
 */
using UnityEngine;

public class FinishLevels : MonoBehaviour {

	public void Click () {
        PlayerProfileManager.Instance.Current.UnlockGoldenTicket();
	}
	

}
