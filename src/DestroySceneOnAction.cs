/*
 * Removes whole scenes on a positive action. Pending actions restart a coroutine that waits one
 * frame, consumes the positive actions and, if there were any, destroys every scene root the scene
 * graph manager lists under this object's root. The delegate is set only while the component is
 * enabled, so actions arriving while it is disabled schedule nothing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("Action Components/Destroy Scene")]
public class DestroySceneOnAction : MonoBehaviour
{
	[SerializeField, k2.IUnifiedContainer]
	private List<IActionDispatcherContainer>		ListenTo;

	private ActionConsumer Consumer;

	void Awake()
	{
		Consumer							= this.AddConsumerListeningToAll(ListenTo);
	}

	void OnEnable()
	{
		Consumer.OnPendingActionsDelegate	= HandleAction;
	}
	
	void OnDisable()
	{
		Consumer.OnPendingActionsDelegate = null;
	}

	void HandleAction()
	{
		this.RescheduleCoroutine("ScheduleTrigger");
	}

	IEnumerator ScheduleTrigger()
	{
		yield return null;
		
		// Destroy parent scene root if at least one positive action is caught.
		if(Consumer.ConsumePositiveActions() > 0)
		{
			DestroyScene();
		}
	}

	void DestroyScene()
	{
		// Each root is unregistered from the manager before its GameObject is destroyed, so the
		// manager stops tracking it first.
		var scenes = GameController.Instance.SceneGraphManager.ListSceneRoots(GameController.Instance.SceneGraphManager.GetRoot(this.transform));

		foreach(var scene in scenes)
		{
			GameController.Instance.SceneGraphManager.UnregisterSceneRoot(scene);
			GameObject.Destroy(scene.gameObject);
		}
	}
}
