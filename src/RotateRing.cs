/*
 * Starts spinning the object once a positive action arrives from any dispatcher in ListenTo; the
 * consumer is created in Awake and its handler is attached only while the component is enabled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RotateRing : MonoBehaviour {

    #region Unity Messages

    void Awake() {
        Consumer = this.AddConsumerListeningToAll(ListenTo);
    }


    void OnEnable() {
        Consumer.OnPendingActionsDelegate = HandleAction;
    }


    void OnDisable() {
        Consumer.OnPendingActionsDelegate = null;
    }


    void HandleAction() {
        var count = Consumer.ConsumePositiveActions();
        if(count > 0) {
            // The coroutine sets Rotate one frame later; nothing here ever clears it.
            this.RescheduleCoroutine("ScheduleTrigger");
        }
    }

    IEnumerator ScheduleTrigger() {
        yield return null;
        Rotate = true;
    }


    void FixedUpdate() {
        if(this.Rotate) {
            // Inside FixedUpdate, Time.deltaTime is the fixed step, so RotationRate is in degrees
            // per second.
            transform.Rotate(RotationRate * Time.deltaTime);
        }
    }

    #endregion


    #region Inspector

    public bool Rotate;
    public Vector3 RotationRate;

    [IUnifiedContainer]
    [SerializeField]
    private List<IActionDispatcherContainer> ListenTo;

    #endregion


    private ActionConsumer Consumer;
}
