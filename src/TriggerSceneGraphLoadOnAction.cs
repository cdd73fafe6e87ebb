/*
 * Triggers a scene graph load on the game controller whenever positive actions are consumed from
 * the listened-to dispatchers. The handler is attached in Awake and cleared in OnDestroy, so it
 * stays active while the component is disabled.
 */
using UnityEngine;
using System.Collections.Generic;
public class TriggerSceneGraphLoadOnAction : MonoBehaviour
{
    [SerializeField, IUnifiedContainerAttribute]
    private List<IActionDispatcherContainer> ListenTo;
    
    private ActionConsumer Consumer;
    
    void Awake()
    {
        Consumer = this.AddConsumerListeningToAll(ListenTo);
        Consumer.OnPendingActionsDelegate = Trigger;
    }

    void OnDestroy()
    {
        Consumer.OnPendingActionsDelegate = null;
    }

    void Trigger()
    {
        if(Consumer.ConsumePositiveActions() > 0)
        {
            Singleton<GameController>.Instance.SceneGraphManager.TriggerLoad();
        }
    }
}
