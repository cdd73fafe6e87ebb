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
        this.Consumer = this.AddConsumerListeningToAll((IEnumerable<IActionDispatcherContainer>)this.ListenTo);
    }
    private void OnEnable()
    {
        // Setting the delegate runs it at once if actions arrived while disabled.
        this.Consumer.OnPendingActionsDelegate = new System.Action(this.HandleAction);
    }
    private void OnDisable()
    {
        this.Consumer.OnPendingActionsDelegate = (System.Action)null;
    }
    private void HandleAction()
    {
        // Only positive actions trigger; negative ones are consumed and dropped.
        if (this.Consumer.ConsumePositiveActions() <= 0)
            return;
        this.RescheduleCoroutine("ScheduleTrigger");
    }
    private IEnumerator ScheduleTrigger()
    {
        // Waits one frame before destroying the object.
        yield return (object)null;
        UnityEngine.Object.Destroy((UnityEngine.Object)this.gameObject);
        print((object)"test");
    }
}
