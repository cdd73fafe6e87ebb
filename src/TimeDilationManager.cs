using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Drives Time.timeScale. The live override with the highest Priority sets the target scale (1 when
/// there is none), and the scale eases toward it by that override's Dilation, in undilated time. A
/// finished override keeps governing the ease until the scale has reached its new target.
/// </summary>
public class TimeDilationManager : Singleton<TimeDilationManager>
{
	private List<TimeDilationOverrideHandle> Overrides = new List<TimeDilationOverrideHandle>();
	private CameraConfigDimension Dilation = new CameraConfigDimension();
	private float Current = 1f;
	private float Velocity;

	public TimeDilationOverrideHandle RequestOverride()
	{
		var handle = new TimeDilationOverrideHandle(Overrides);
		Overrides.Add(handle);
		return handle;
	}

	public float CurrentTargetTimeScale
	{
		get
		{
			var top = Top(false);
			return top != null ? top.Config.TimeScale : 1f;
		}
	}

	/// <summary>
	/// Sets the time scale at once; it then eases on toward the target from there.
	/// </summary>
	public void JumpTo(float timeScale)
	{
		Current = Time.timeScale = timeScale;
		Velocity = 0f;
	}

	public float UndilatedDeltaTime
	{
		get { return Time.unscaledDeltaTime; }
	}

	/// <summary>
	/// The highest Priority override, the newest on a tie.
	/// </summary>
	private TimeDilationOverrideHandle Top(bool withFinishing)
	{
		TimeDilationOverrideHandle top = null;
		foreach (var o in Overrides)
		{
			if ((withFinishing || !o.Finishing) && (top == null || o.Config.Priority >= top.Config.Priority))
			{
				top = o;
			}
		}
		return top;
	}

	void Update()
	{
		var governing = Top(true);
		if (governing != null)
		{
			Dilation = governing.Config.Dilation;
		}
		float target = CurrentTargetTimeScale;
		// A Dilation without a top speed (as a fresh config has) eases without one.
		float maxSpeed = Dilation.MaxVelocity > 0f ? Dilation.MaxVelocity : Mathf.Infinity;
		Current = Mathf.SmoothDamp(Current, target, ref Velocity, Dilation.SmoothTime, maxSpeed, UndilatedDeltaTime);
		if (Mathf.Abs(Current - target) < 0.001f)
		{
			Current = target;
			Velocity = 0f;
			Overrides.RemoveAll(o => o.Finishing);
		}
		Time.timeScale = Current;
	}
}
