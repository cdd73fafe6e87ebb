using System.Collections.Generic;

/// <summary>
/// One override of the time scale, from TimeDilationManager.RequestOverride. Finish releases it with
/// easing; FinishImmediately drops it at once, so the target changes in the same call.
/// </summary>
public class TimeDilationOverrideHandle
{
	private List<TimeDilationOverrideHandle> Overrides;

	public TimeDilationConfig Config { get; set; }

	public bool Finishing { get; private set; }

	internal TimeDilationOverrideHandle(List<TimeDilationOverrideHandle> overrides)
	{
		Overrides = overrides;
	}

	public void Finish()
	{
		Finishing = true;
	}

	public void FinishImmediately()
	{
		Overrides.Remove(this);
	}
}
