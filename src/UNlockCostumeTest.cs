/*
 * Click handler that unlocks the assigned costume set on the current profile; it does nothing when
 * no set is assigned.
 */
using UnityEngine;

public class UNlockCostumeTest : MonoBehaviour {

	public CostumeSet set; 

	public void OnClick () {
		if (set != null) {
			PlayerProfileManager.Instance.Current.UnlockCostumeSet(set.ID);
		}
	}
}
