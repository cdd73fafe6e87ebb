using UnityEngine;

/// <summary>
/// Each lens holds a loading handle, which blocks input, and pauses time, until it is finished.
/// </summary>
public class LoadAndPause : ILoadingService
{
	public ILens CreateHandles()
	{
		return new Lens();
	}

	private class Lens : ILens
	{
		private BooleanHandle Loading = Singleton<LoadingInputManager>.Instance.CreateLoadingHandle();
		private TimeDilationOverrideHandle Pause = Singleton<TimeDilationManager>.Instance.RequestOverride();

		public Lens()
		{
			Pause.Config = ScriptableObject.CreateInstance<TimeDilationConfig>();
			Pause.Config.Priority = float.MaxValue;
			Pause.Config.TimeScale = 0f;
			Singleton<TimeDilationManager>.Instance.JumpTo(0f);
		}

		public void Finish()
		{
			Loading.DestroyHandle();
			Pause.FinishImmediately();
		}
	}
}
