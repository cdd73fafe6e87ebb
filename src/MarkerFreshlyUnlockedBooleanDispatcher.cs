/*
 * Boolean dispatcher that turns on only when the marker's flag becomes set while this component is
 * alive. Start checks that the marker exists and is not yet flagged. If so, a coroutine polls the
 * profile each frame and enables the logic once the flag appears. A marker that is already flagged
 * or missing at Start leaves the dispatcher off.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("Action Dispatchers/Boolean Marker Freshly Unlocked Dispatcher")]
public class MarkerFreshlyUnlockedBooleanDispatcher : MonoBehaviour, IDispatcher<ActionConsumer>, IActionDispatcher, IBooleanDispatcher {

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
        // A marker flagged before Start never enables this dispatcher, because no coroutine is
        // started.
        if (Marker.ExistsInDatabase() && !PlayerProfileManager.Instance.Current.CheckFlag(Marker.ID))
            StartCoroutine(CheckFlag());
    }


    IEnumerator CheckFlag() {
        // Checks once per frame. Coroutines stop when the GameObject is deactivated, and this one
        // is not restarted because Start runs only once.
        while (!PlayerProfileManager.Instance.Current.CheckFlag(Marker.ID)) {
            yield return null;
        }
        // This is set only once; nothing here sets the state back to false.
        Logic.SetEnabled(this, this, true);
    }
}
