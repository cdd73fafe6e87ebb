/*
 * Waits n seconds after a positive action from any listened dispatcher, then fires its own action
 * dispatcher. Awake creates the consumer, and actions are handled only while the component is
 * enabled. Each batch that contains a positive action hands ScheduleTrigger to
 * RescheduleCoroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OnActionWaitAction : MonoBehaviour {

    public float n;

    [SerializeField] [IUnifiedContainer]
    List<IActionDispatcherContainer> ListenTo;
    ActionConsumer Consumer;

    [SerializeField]
    ActionDispatcher OnWaitDispatcher;

    public  ActionDispatcher OnWaited {
        get {
            if (OnWaitDispatcher == null)
                OnWaitDispatcher = gameObject.AddComponent<ActionDispatcher>();
            return OnWaitDispatcher;
        }
    }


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
        // Only a batch with at least one positive action schedules the trigger.
        if (Consumer.ConsumePositiveActions() > 0) {
            this.RescheduleCoroutine("ScheduleTrigger");
        }
    }

    IEnumerator ScheduleTrigger() {
        // WaitForSeconds uses scaled time, so at a time scale of 0.5 a wait with n = 2 takes four
        // real seconds.
        yield return new WaitForSeconds(n);
        OnWaited.Dispatch(this);
    }
}
