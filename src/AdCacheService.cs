using UnityEngine;

/// <summary>
/// The ad delay: minutes left before the next ad may show. It counts down in real time, so pausing
/// or slowing the game does not shorten it, and stops at zero.
/// </summary>
public class AdCacheService : Singleton<AdCacheService>
{
	public float MinutesRemaining { get; private set; }

	/// <summary>
	/// True while a delay is running.
	/// </summary>
	public bool HasCachedAd
	{
		get { return MinutesRemaining > 0f; }
	}

	public void ExtendDelay(float minutes)
	{
		MinutesRemaining += minutes;
	}

	public void ReduceDelay(float minutes)
	{
		MinutesRemaining = Mathf.Max(0f, MinutesRemaining - minutes);
	}

	private void Update()
	{
		ReduceDelay(Time.unscaledDeltaTime / 60f);
	}
}
