/*
 * Removes the remaining ad delay by reducing it by the minutes still left.
 */
using UnityEngine;
using ModestTree.Zenject;

public class ZeroAdTimer : MonoBehaviour {

	[Inject]
	public AdCacheService CacheService { get; private set; }

	public void Start()
	{
		// CacheService is injected here, so ZeroTimer needs Start to have run first.
		this.SuperInject();
	}

	public void ZeroTimer () {
        CacheService.ReduceDelay(CacheService.MinutesRemaining);
	}
}
