/*
 * Sets a boolean once in Awake from whether the configured build target shares any flag with the
 * Targets mask; the value is not changed afterwards by this code.
 */
using UnityEngine;
using ModestTree.Zenject;

public class BuildConfigurationBooleanDispatcher : MonoBehaviour, IDispatcher<ActionConsumer>, IActionDispatcher, IBooleanDispatcher 
{
	[Inject] public PinballBuildConfigurator Configurator { get; private set; }
	
	[EnumMask] public PinballBuildTarget Targets;
	BooleanDispatcherLogic Logic = new BooleanDispatcherLogic();

	void Awake()
	{
		SuperInjector.SuperInject(this);
		// Injection must run first because Configurator is used here; e.g. BuildTarget 0b010 with
		// Targets 0b011 gives 0b010, which is non-zero, so it is enabled, while no overlap leaves
		// it false and dispatches nothing.
		Logic.SetEnabled(this, this, (Configurator.BuildTarget & Targets) != 0);
	}

	public void AddBooleanConsumer(BooleanConsumer c)
	{
		Logic.AddBooleanConsumer(c);
	}
	public void RemoveBooleanConsumer(BooleanConsumer c)
	{
		Logic.RemoveBooleanConsumer(c);
	}
	public void AddActionConsumer(ActionConsumer c)
	{
		Logic.AddActionConsumer(c);
	}
	public void RemoveActionConsumer(ActionConsumer c)
	{
		Logic.RemoveActionConsumer(c);
	}

	public bool IsEnabled {
		get { return Logic.IsEnabled; }
	}

	public ActionDispatcherState CurrentState {
		get { return Logic.CurrentState; }
	}
}
