/*
 * Changes game time while a fling is charged. Each frame it accumulates undilated drag time,
 * evaluates the TimeScale curve at it, and writes that value times the config's initial scale into
 * its own config copy. An override is requested from the TimeDilationManager when dragging starts
 * and finished when it stops. A fling ends the override early, optionally jumping time straight to
 * the manager's target scale.
 */
using UnityEngine;

[AddComponentMenu("Pinball/Fling Time Scaler")]
public class FlingTimeScaler : MonoBehaviour
{
	[ImplementsInterface(typeof(IFlingHandler))]
	public MonoBehaviour					FlingHandler;
	[LimitCurve(0, float.MaxValue, 0, float.MaxValue)]
	public AnimationCurve					TimeScale;

	private IFlingHandler					flingHandler
	{
		get
		{
			return (IFlingHandler)FlingHandler;
		}
	}

	private float							timeDragging;
	
	[SerializeField]
	private TimeDilationConfig				Config;
	private TimeDilationOverrideHandle		Override;
	public  bool							SnapOutOfFling = true;

	[ModestTree.Zenject.Inject]
	public TimeDilationManager				TimeDilationManager { get; private set; }

	private float							InitialDilation = 1f;

	void Awake()
	{
		// Injection has to happen before anything uses TimeDilationManager.
		SuperInjector.SuperInject(this);

		if(Config != null)
		{
			// The config is copied, so writing TimeScale every frame does not change the shared
			// asset.
			Config = (TimeDilationConfig)Instantiate(Config);
		}
		else
		{
			Config = ScriptableObject.CreateInstance<TimeDilationConfig>();
		}

		// For example, a configured scale of 0.8 and a curve value of 0.5 yield 0.4.
		InitialDilation			= Config.TimeScale;
	}

	void OnEnable()
	{
		if(flingHandler != null)
		{
			flingHandler.OnFling += HandleOnFling;
		}
	}
	
	void OnDisable()
	{
		if(flingHandler != null)
		{
			flingHandler.OnFling -= HandleOnFling;
		}

		if(Override != null)
		{
			Override.Finish();
		}

		Override = null;
	}

	void HandleOnFling(FlingResult result)
	{
		if(Override != null)
		{
			if(SnapOutOfFling)
			{
				Override.FinishImmediately();
				TimeDilationManager.JumpTo(TimeDilationManager.CurrentTargetTimeScale);
			}
			else
			{
				Override.Finish();
			}
		}

		// With the override cleared, the next Update requests a new one if a drag is still going.
		Override = null;
	}

	void Update()
	{
		float scale = 1.0f;

		bool shouldBeTweaking = false;

		if(FlingHandler != null)
		{
			if(flingHandler.IsDragging)
			{
				timeDragging += TimeUtility.UndilatedDeltaTime;
				shouldBeTweaking = true;
			}
			else
			{
				timeDragging = 0;
			}

			// When not dragging, the curve is evaluated at 0.
			scale = TimeScale.Evaluate(timeDragging);
		}

		// Update global time scale.
		bool currentlyOverriding = Override != null;

		if(currentlyOverriding != shouldBeTweaking)
		{
			if(shouldBeTweaking)
			{
				Override = TimeDilationManager.RequestOverride();
				Override.Config = Config;
			}
			else
			{
				Override.Finish();
				Override = null;
			}
		}

		// The config is written even when no override holds it.
		Config.TimeScale = scale * InitialDilation;
	}
}
