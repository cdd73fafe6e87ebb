/*
 * Click handler that marks the intro as completed on the current player profile.
 */
using UnityEngine;

public class FinishIntro : MonoBehaviour {
	public void OnClick ()
    {
		PlayerProfileManager.Instance.Current.UnlockIntroCompletion();
	}
	
}
