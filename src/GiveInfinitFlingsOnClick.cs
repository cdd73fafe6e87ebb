/*
 * Click handler that turns on unlimited flings through the game controller's debug manager.
 */
using UnityEngine;

public class GiveInfinitFlingsOnClick : MonoBehaviour {

	public void Clicked() {
        Singleton<GameController>.Instance.DebugManager.UnlimitedFling();
    }

}
