using UnityEngine;

/// <summary>
/// Keeps two consumer groups, one for PlayerActionConsumer and one for plain ActionConsumer. Every
/// dispatched player event goes to both groups, player consumers first. Clean is forwarded to both
/// groups. The state it reports is constant and never positive.
/// </summary>
public class PlayerActionDispatcherLogic {

    DispatcherLogic<PlayerActionConsumer, PlayerActionDispatcherEvent> Logic = new DispatcherLogic<PlayerActionConsumer, PlayerActionDispatcherEvent>();

    #region PAConsumers

    public void AddPlayerActionConsumer(PlayerActionConsumer c) {
        Logic.AddActionConsumer(c);
    }

    public void RemovePlayerActionConsumer(PlayerActionConsumer c) {
        Logic.RemoveActionConsumer(c);
    }

    #endregion

    #region AConsumers

    ActionDispatcherLogic ActionLogic = new ActionDispatcherLogic();

    public void AddActionConsumer(ActionConsumer c) {
        ActionLogic.AddActionConsumer(c);
    }

    public void RemoveActionConsumer(ActionConsumer c) {
        ActionLogic.RemoveActionConsumer(c);
    }

    #endregion

    public void Dispatch(PlayerActionDispatcherEvent e) {
        Logic.Dispatch(e);
        // A PlayerActionDispatcherEvent is an ActionDispatcherEvent, so plain consumers receive
        // the same object.
        ActionLogic.Dispatch(e);
    }

    public void Clean() {
        Logic.Clean();
        ActionLogic.Clean();
    }


    public ActionDispatcherState CurrentState {
        get {
            // No state is tracked; every read returns a new, non-positive state.
            return new ActionDispatcherState { IsPositive = false };
        }
    }
}
