/*
 * Click handler that asks the game controller's debug manager to give charge.
 */
using UnityEngine;

public class GiveChargeOnClick : MonoBehaviour {

	public void Clicked() {
        Singleton<GameController>.Instance.DebugManager.GiveCharge();
    }
}
