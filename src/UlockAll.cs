/*
 * Click handler that unlocks every checkpoint, every costume set in GameVarDatabase and intro
 * completion on the current player profile.
 */
using UnityEngine;

public class UlockAll : MonoBehaviour {
	
	public void Click () {
		PlayerProfileManager.Instance.Current.UnlockAllCheckpoints();

		foreach( var costumeSet in GameVarDatabase.AllCostumeSets()) 
		{
			PlayerProfileManager.Instance.Current.UnlockCostumeSet(costumeSet.ID);
		}

        
        PlayerProfileManager.Instance.Current.UnlockIntroCompletion();
	}
}
