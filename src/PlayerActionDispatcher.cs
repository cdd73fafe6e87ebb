/*
 * Component wrapper around a PlayerActionDispatcherLogic. Player-action consumers and plain action
 * consumers both register through it, and Dispatch sends each event to both groups through the
 * logic. OnDestroy cleans the logic.
 */
using UnityEngine;

[AddComponentMenu("Action Dispatchers/PlayerAction Dispatcher")]
public class PlayerActionDispatcher : MonoBehaviour, IDispatcher<ActionConsumer>, IActionDispatcher, IDispatcherWritable<PlayerActionDispatcherEvent>, IPlayerActionDispatcher, IPlayerActionDispatcherWritable {

    PlayerActionDispatcherLogic Logic = new PlayerActionDispatcherLogic();

    #region IPlayerActionDispatcher implementation

    public void AddPlayerActionConsumer(PlayerActionConsumer c) {
        Logic.AddPlayerActionConsumer(c);
    }

    public void RemovePlayerActionConsumer(PlayerActionConsumer c) {
        Logic.RemovePlayerActionConsumer(c);
    }

    #endregion

    #region IActionDispatcher implementation

    public void AddActionConsumer(ActionConsumer c) {
        Logic.AddActionConsumer(c);
    }

    public void RemoveActionConsumer(ActionConsumer c) {
        Logic.RemoveActionConsumer(c);
    }

    public void Dispatch(PlayerActionDispatcherEvent e) {
        Logic.Dispatch(e);
    }

    void OnDestroy() {
        Logic.Clean();
    }

    /// <summary>
    /// This mirrors the logic's fixed state, which is never positive.
    /// </summary>
    public ActionDispatcherState CurrentState {
        get {
            return Logic.CurrentState;
        }
    }

    #endregion
}
