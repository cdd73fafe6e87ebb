using UnityEngine;
using ModestTree.Zenject;

/// <summary>
/// The point of this class is to override a time dilation while this component is enabled. There may be a more general mechanism to create collections of enable-only components, this is a special case of that. 
/// </summary>
[AddComponentMenu("Pinball/Time Dilation Override")]
public class TimeDilationOverride : MonoBehaviour 
{
	[Inject]
	public TimeDilationManager TimeDilationManager { get; private set; }
	
	/// <summary>
	/// Dependencies are injected in Awake, before OnEnable asks the manager for a handle.
	/// </summary>
	void Awake()
	{
		SuperInjector.SuperInject(this);
	}
	
	public TimeDilationConfig HandleConfig;
	private TimeDilationOverrideHandle Override;
	
	public bool JumpToOnStart = false;
	
	void Start()
	{
		if (JumpToOnStart)
		{
			// Jumps straight to the target time scale instead of easing toward it.
			TimeDilationManager.JumpTo(HandleConfig.TimeScale);
		}
	}
	
	/// <summary>
	/// The handle exists only while the component is enabled and is released through Finish in
	/// OnDisable.
	/// </summary>
	void OnEnable () 
	{
		RecreateHandle();
	}
	
	void OnDisable()
	{
		DestroyHandle();
	}
	
	void RecreateHandle()
	{
		Override = TimeDilationManager.RequestOverride();
		Override.Config = HandleConfig;
	}
	
	void DestroyHandle()
	{
		if (Override != null) { Override.Finish(); }
		Override = null;
	}
}
