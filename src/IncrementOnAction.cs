using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A value that each positive action moves by Increment, kept within Minimum and Maximum. It starts
/// at Minimum.
/// </summary>
[AddComponentMenu("Action Components/Increment On Action")]
public class IncrementOnAction : MonoBehaviour
{
	public float Increment = 1.0f;
	public float Minimum = 0.0f;
	public float Maximum = 1.0f;

	public float CurrentValue { get; private set; }

	[IUnifiedContainer, SerializeField]
	List<IActionDispatcherContainer> ListenTo;

	ActionConsumer Consumer;

	void Awake()
	{
		CurrentValue = Minimum;
		Consumer = this.AddConsumerListeningToAll(ListenTo);
		Consumer.OnPendingActionsDelegate = HandleActions;
	}

	void OnDestroy()
	{
		Consumer.OnPendingActionsDelegate = null;
	}

	void HandleActions()
	{
		CurrentValue = Mathf.Clamp(CurrentValue + Increment * Consumer.ConsumePositiveActions(), Minimum, Maximum);
	}
}
