using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Raises OnFling when a positive action is received
/// </summary>
public class ReleaseOnActionFlingHandler : MonoBehaviour, IFlingHandler {

    #region Unity Messages

    void Start() {
        Consumer = this.AddConsumerListeningToAll(ListenTo);
        HasStarted = true;

        // In case Start was called after OnEnable, do the OnEnable code again.
        // OnEnable() has no ill effects on being called twice.
        OnEnable();
    }

    /// <summary>
    /// Before Start the consumer does not exist yet, so the delegate is only hooked up once
    /// HasStarted is set.
    /// </summary>
    void OnEnable() {
        if (HasStarted) {
            Consumer.OnPendingActionsDelegate = HandleAction;
        }
    }

    void OnDisable() {
        if(HasStarted) {
            Consumer.OnPendingActionsDelegate = null;
        }
    }

    #endregion

    #region Message Handling

    /// <summary>
    /// Fires once per batch of pending actions, whatever the count; ChargeAmount is always 1, so
    /// the fling strength comes only from Impulse.
    /// </summary>
    private void HandleAction() {

        if(Consumer.ConsumePositiveActions() > 0) {
            if(OnFling != null) {
                OnFling(new FlingResult { ChargeAmount = 1, Impulse = Impulse });
            }
        }
    }

    #endregion


    #region IFlingHandler

    public event FlingEventHandler OnFling;

    public void CancelDrag() { }

    /// <summary>
    /// Reports CanDrag, so a caller sees this as dragging whenever dragging is allowed, although no
    /// drag input is ever read.
    /// </summary>
    public bool IsDragging {
        get { return CanDrag; }
    }

    public float DraggedChargeAmount {
        get { return 1.0f; }
    }

    /// <summary>
    /// The drag position is the object's own position, so the fling starts from where this object
    /// stands.
    /// </summary>
    public Vector2 DraggedPosition {
        get { return transform.position; }
    }

    public bool CanDrag { get; set; }

    #endregion


    #region Inpsector

    public float Impulse;

    public List<IActionDispatcherContainer> ListenTo = new List<IActionDispatcherContainer>();

    #endregion


    private bool HasStarted;

    private ActionConsumer Consumer;
}
