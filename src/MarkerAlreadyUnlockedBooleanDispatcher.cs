/*
 * Boolean dispatcher that checks once, in Start, whether the marker exists in the database and its
 * flag is set on the current player profile. If both hold, it enables its logic; otherwise it
 * stays disabled. Later flag changes are not observed. Consumers register through the
 * BooleanDispatcherLogic.
 */
using UnityEngine;

[AddComponentMenu("Action Dispatchers/Boolean Marker Already Unlocked Dispatcher")]
public class MarkerAlreadyUnlockedBooleanDispatcher : MonoBehaviour, IDispatcher<ActionConsumer>, IActionDispatcher, IBooleanDispatcher {

    [SerializeField]
    GameProgressMarker Marker;

    BooleanDispatcherLogic Logic = new BooleanDispatcherLogic();

    #region IDispatcherWritable implementation

    public void AddBooleanConsumer(BooleanConsumer c) {
        Logic.AddBooleanConsumer(c);
    }

    public void RemoveBooleanConsumer(BooleanConsumer c) {
        Logic.RemoveBooleanConsumer(c);
    }

    public void AddActionConsumer(ActionConsumer c) {
        Logic.AddActionConsumer(c);
    }

    public void RemoveActionConsumer(ActionConsumer c) {
        Logic.RemoveActionConsumer(c);
    }
    #endregion

    #region IBooleanDispatcher implementation


    public bool IsEnabled {
        get {
            return Logic.IsEnabled;
        }
    }

    #endregion

    #region IActionDispatcher implementation

    public ActionDispatcherState CurrentState {
        get {
            return Logic.CurrentState;
        }
    }

    #endregion

    void Start() {
        // ExistsInDatabase is tested first, so the profile is only queried for a known marker. A
        // marker unlocked after Start leaves this dispatcher off.
        if (Marker.ExistsInDatabase() && PlayerProfileManager.Instance.Current.CheckFlag(Marker.ID))
            Logic.SetEnabled(this, this, true);
    }

}
