/*
 * Boolean dispatcher that is on whenever the marker's flag is set, whether the flag was present at
 * load or appears later. Awake enables it at once if the flag is already set. OnEnable, which
 * follows Awake, hands the CheckFlag polling coroutine to RescheduleCoroutine while the state is
 * still off, so each reactivation resumes the wait.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("Action Dispatchers/Boolean Marker Is Unlocked Dispatcher")]
public class MarkerIsUnlockedBooleanDispatcher : MonoBehaviour, IDispatcher<ActionConsumer>, IActionDispatcher, IBooleanDispatcher {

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

    /// <summary>
    /// Awake runs before OnEnable, so an already-set flag enables the logic before OnEnable decides
    /// whether to poll.
    /// </summary>
    void Awake() {
        if (Marker.ExistsInDatabase() && PlayerProfileManager.Instance.Current.CheckFlag(Marker.ID))
            Logic.SetEnabled(this, this, true);
    }


    void OnEnable() {
        // Skipped once the state is on, since nothing here turns it off again.
        if (!Logic.IsEnabled)
            this.RescheduleCoroutine("CheckFlag");
    }


    /// <summary>
    /// Polls the profile every frame until the marker flag is set, then enables the logic once.
    /// </summary>
    IEnumerator CheckFlag() {
        while (!PlayerProfileManager.Instance.Current.CheckFlag(Marker.ID)) {
            yield return null;
        }
        Logic.SetEnabled(this, this, true);
    }
}
