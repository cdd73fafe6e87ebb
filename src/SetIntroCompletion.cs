/*
 * Unlocks intro completion on the current player profile one frame after positive actions arrive
 * from the listened-to dispatchers. The handler is attached only while the component is enabled,
 * so actions that arrive while it is disabled are not handled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class SetIntroCompletion : MonoBehaviour
{
    [SerializeField, IUnifiedContainerAttribute]
    private List<IActionDispatcherContainer> ListenTo;

    private ActionConsumer Consumer;

    void Awake()
    {
        Consumer = this.AddConsumerListeningToAll(ListenTo);
    }

    void OnEnable()
    {
        Consumer.OnPendingActionsDelegate = HandleAction;
    }

    void OnDisable()
    {
        Consumer.OnPendingActionsDelegate = null;
    }

    void HandleAction()
    {
        if(Consumer.ConsumePositiveActions() > 0)
        {
            this.RescheduleCoroutine("ScheduleTrigger");
        }
    }

    IEnumerator ScheduleTrigger()
    {
        yield return null;
        PlayerProfileManager.Instance.Current.UnlockIntroCompletion();
    }
}
