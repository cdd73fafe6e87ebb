/*
 * Each frame sets a boolean gate on or off according to whether the current combo's total points
 * reach MinPoints. The gate is the serialized BooleanDispatcher or, if that is empty, one added to
 * this GameObject on first access.
 */
using UnityEngine;

[AddComponentMenu("Action Components/Boolean Minimum Combo Gate")]
public class MinimumComboGate : MonoBehaviour {

    public int MinPoints;

    [SerializeField]
    BooleanDispatcher GateOverride;
    public BooleanDispatcher Gate {
        get {
            if (GateOverride == null)
                GateOverride = gameObject.AddComponent<BooleanDispatcher>();
            return GateOverride;
        }
    }


    void Update() {
        // The test is inclusive: with MinPoints 500, a TotalPoints of 500 enables the gate and 499
        // disables it.
        if (Singleton<GameController>.Instance.ComboController.CurrentResult.TotalPoints >= MinPoints)
            Gate.SetEnabled(this, true);
        else
            Gate.SetEnabled(this, false);

    }
}
