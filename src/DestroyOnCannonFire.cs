/*
 * Destroys its GameObject one frame after any dispatcher it listens to fires a positive action.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DestroyOnCannonFire : MonoBehaviour
{
    [SerializeField]
    [IUnifiedContainer]
    private List<IActionDispatcherContainer> ListenTo;
    private ActionConsumer Consumer;
    private void Awake()
    {
        this.Consumer = this.AddConsumerListeningToAll(this.ListenTo);
    }
    private void OnEnable()
    {
        // The callback is attached only while enabled; events received while disabled wait and are
        // handled on re-enable.
        this.Consumer.OnPendingActionsDelegate = this.HandleAction;
    }
    private void OnDisable()
    {
        this.Consumer.OnPendingActionsDelegate = null;
    }
    private void HandleAction()
    {
        // Drains the queue on every call; a batch with no positive events does nothing.
        if (this.Consumer.ConsumePositiveActions() <= 0)
            return;
        this.RescheduleCoroutine("ScheduleTrigger");
    }
    private IEnumerator ScheduleTrigger()
    {
        // Waits one frame before destroying.
        yield return null;
        UnityEngine.Object.Destroy(this.gameObject);
        print("test");
    }
}
