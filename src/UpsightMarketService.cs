/*
 * Wraps Upsight content placements in promises, so callers can preload a placement, show it and
 * get its rewards. Awake injects dependencies and preloads every mapped placement, and each
 * preload stores a fresh PendingPlacement entry keyed by placement name. Upsight SDK events settle
 * that entry's preload deferred and, later, its display deferred. LoadPlacement chains a content
 * request onto a finished preload. Update shows a loading override while any display is pending
 * and re-preloads idle placements once their refresh interval has passed. PendingPlacements and
 * DisplayedPlacement are the state shared between the event handlers and the callers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using com.cyvetro.Promise;
using ModestTree.Zenject;

[NonDestructPrefabLocation("Prefabs/UpsightMarketService")]
public class UpsightMarketService : Singleton<UpsightMarketService>, IUpsightMarketService
{
	private PauseAndBeachballOverride LoadingOverride;
	
	private UpsightMarketService.PendingPlacement DisplayedPlacement;
	/// <summary>
	/// While true, LoadPlacement rejects at once if the placement's preload is still pending,
	/// instead of waiting for it.
	/// </summary>
	private bool SkipIfNotPreloaded = true;
	/// <summary>
	/// Update turns this into seconds as (1 / (1/30)) * 60 = 1800, so an idle placement is
	/// re-preloaded after 30 minutes.
	/// </summary>
	private float RefreshesPerMinute = 1.0f/30.0f;
	private Dictionary<string, UpsightMarketService.PendingPlacement> PendingPlacements = new Dictionary<string, UpsightMarketService.PendingPlacement>();
	[Inject]
	public ICustomDimensionMapper CustomDimensionMapper { get; private set; }
	
	[Inject]
	public IMarketPlacementMapper MarketPlacementMapper { get; private set; }
	
	[Inject]
	public UpsightService UpsightService { get; private set; }
	
	private void Awake()
	{
		SuperInjector.SuperInject(this);
		UpsightService.Initialize();
		
		foreach (var placement in MarketPlacementMapper.AllPlacements)
		{
			PreloadPlacement(placement);
		}
	}
	
	void OnEnable()
	{
		UpsightManager.contentRequestLoadedEvent += HandlecontentRequestLoadedEvent;
		UpsightManager.contentRequestFailedEvent += HandlecontentRequestFailedEvent;
		
		UpsightManager.contentPreloadSucceededEvent += HandlePreloadSuccess;
		UpsightManager.contentPreloadFailedEvent += HandlePreloadFail;
		
		UpsightManager.unlockedRewardEvent += HandleUnlockedRewardEvent;
		UpsightManager.contentDismissedEvent += HandlecontentDismissedEvent;
	}
	
	void OnDisable()
	{
		UpsightManager.contentRequestLoadedEvent -= HandlecontentRequestLoadedEvent;
		UpsightManager.contentRequestFailedEvent -= HandlecontentRequestFailedEvent;
		
		UpsightManager.contentPreloadSucceededEvent -= HandlePreloadSuccess;
		UpsightManager.contentPreloadFailedEvent -= HandlePreloadFail;
		
		UpsightManager.unlockedRewardEvent -= HandleUnlockedRewardEvent;
		UpsightManager.contentDismissedEvent -= HandlecontentDismissedEvent;
	}
	
	void HandlePreloadSuccess(string placement)
	{
		// The dictionary indexer throws if the SDK reports a placement that has no entry; the
		// timestamp starts the refresh interval that Update checks.
		PendingPlacements[placement].PreloadingDeferred.Resolve();
		PendingPlacements[placement].preloadResultTimestamp = Time.realtimeSinceStartup;
	}
	
	void HandlePreloadFail(string placement, string errorType)
	{
		PendingPlacements[placement].PreloadingDeferred.Reject(new Exception(errorType));
		PendingPlacements[placement].preloadResultTimestamp = Time.realtimeSinceStartup;
	}
	
	/// <summary>
	/// Returns true while the preload is pending or resolved and no display has been requested or
	/// the display is still pending; Update refreshes only entries for which this is false.
	/// </summary>
	bool IsPendingPlacementInProgress(string placement)
	{
		if (!PendingPlacements.ContainsKey(placement))
		{
			return false;
		}
		var pendingPlacement = PendingPlacements[placement];
		if (pendingPlacement.PreloadingDeferred == null || pendingPlacement.PreloadingDeferred.IsRejected())
		{
			return false;
		}
		if (pendingPlacement.DisplayingDeferred != null && !pendingPlacement.DisplayingDeferred.IsPending())
		{
			return false;
		}
		return true;
	}

	void HandlecontentRequestFailedEvent(string placement, string errorType)
	{
		Debug.Log("load content failed: " + placement);
		PendingPlacements[placement].DisplayingDeferred.Reject(new Exception(errorType));
	}
	
	void HandlecontentRequestLoadedEvent(string placement)
	{
		Debug.Log("load content success: " + placement);
		// Remembered because the reward event carries no placement name, so rewards are credited
		// to whichever placement loaded last.
		DisplayedPlacement = PendingPlacements[placement];
	}
	
	void HandleUnlockedRewardEvent(UpsightReward reward)
	{
		// Rewards accumulate on the entry, and the payload holds every reward collected for it so
		// far. The display promise settles on the first reward, and DisplayedPlacement is cleared.
		DisplayedPlacement.Rewards.Add(reward);

		var payload = new UpsightMarketPlacementPayload(DisplayedPlacement.Rewards.Select(o => new UpsightMarketServiceReward(o.name, o.quantity)));
		DisplayedPlacement.DisplayingDeferred.Resolve(payload);
		DisplayedPlacement = null;
	}
	
	void HandlecontentDismissedEvent(string placement, string dismissType)
	{
		Debug.Log("content dismissed: " + placement + " with dismissType: " + dismissType);
		var pendingPlacement = PendingPlacements[placement];
		//if it has been awarded, don't dismiss as to allow the server to determine
		//when it should be dismissed.
		if (dismissType == "Reward")
		{
			// A "Reward" dismissal leaves the display promise unsettled, so the unlocked-reward
			// event resolves it with the reward.
			DisplayedPlacement = pendingPlacement;
		}
		else if (dismissType != "NoContentTriggeredDismiss")
		{
			// Any other dismissal except the no-content case resolves with an empty payload,
			// meaning the content closed with no reward.
			pendingPlacement.DisplayingDeferred.Resolve(new UpsightMarketPlacementPayload());
		}
		else if (pendingPlacement.DisplayingDeferred != null)
		{
			pendingPlacement.DisplayingDeferred.Reject(new Exception("no content available for placement"));
		}
	}
	
	void PreloadPlacement(string placement)
	{
		{
			// Custom dimensions are read again on each preload, so every refresh sends their
			// current values.
			var customDimensions = new Dictionary<string, object>();
			foreach (var dim in CustomDimensionMapper.GetAllDimensions())
			{
				customDimensions.Add(dim.Key, dim.Value);
			}
			if (PendingPlacements.ContainsKey(placement))
			{
				// Removal is needed because Add throws on an existing key, and it discards the old
				// entry's deferreds and rewards.
				PendingPlacements.Remove(placement);
			}
			var pendingPlacement = new PendingPlacement();
			pendingPlacement.PreloadingDeferred = new Deferred();
			PendingPlacements.Add(placement, pendingPlacement);
			Upsight.preloadContentRequest(placement, customDimensions);
		}
	}
	
	/// <summary>
	/// Returns a promise for the rewards. Example: on the first call for an unknown placement, a
	/// preload starts but is still pending, so the call is rejected with
	/// NoUpsightPlacementException; a later call after the preload settles gets a real display
	/// promise. Once a display has been requested, every further call is rejected until Update
	/// replaces the entry.
	/// </summary>
	public IPromise<UpsightMarketPlacementPayload> LoadPlacement(string placement)
	{
		Debug.Log("Requesting content for placement: " + placement);
		if (!PendingPlacements.ContainsKey(placement))
		{
			PreloadPlacement(placement);
		}
	
		var pendingPlacement = PendingPlacements[placement];
		if (pendingPlacement.DisplayingDeferred == null)
		{
			if (!SkipIfNotPreloaded || !pendingPlacement.PreloadingDeferred.IsPending())
			{
				pendingPlacement.DisplayingDeferred = new Deferred<UpsightMarketPlacementPayload>();
				// The content request is sent only after a successful preload; a failed preload
				// rejects the display promise instead.
				return pendingPlacement.PreloadingDeferred.Then(() => 
				{
					Upsight.sendContentRequest(placement);
					return pendingPlacement.DisplayingDeferred;
				} ).Fail((e)=>
				{
					pendingPlacement.DisplayingDeferred.Reject(e);
				});
			}
		}
		
		var rejected = new Deferred<UpsightMarketPlacementPayload>();
		rejected.Reject(new NoUpsightPlacementException());
		return rejected;
	}
	
	private class PendingPlacement
	{
		public Deferred PreloadingDeferred;
		public Deferred<UpsightMarketPlacementPayload> DisplayingDeferred;
		/// <summary>
		/// Stays 0 until the first preload result, so the refresh interval is then measured from
		/// startup.
		/// </summary>
		public float preloadResultTimestamp;
		public List<UpsightReward> Rewards = new List<UpsightReward>();
	}
	
	private void Update()
	{
		//display loading popup if pending activities
		{
			var anyDisplayingPromises = false;
			foreach (var placement in PendingPlacements)
			{
				if (placement.Value.DisplayingDeferred != null &&
				    placement.Value.DisplayingDeferred.IsPending())
				{
					anyDisplayingPromises = true;
					break;
				}
			}
			if (anyDisplayingPromises)
			{
				if (LoadingOverride == null)
				{
					// The component is added once and afterwards only toggled on and off.
					LoadingOverride = gameObject.AddComponent<PauseAndBeachballOverride>();
				}
				else
				{
					LoadingOverride.enabled = true;
				}
			}
			else
			{
				if (LoadingOverride != null)
				{
					LoadingOverride.enabled = false;
				}
			}
		}
		
		//refresh any expired pending placements
		{
			var refreshFrequencySeconds = (1.0f/RefreshesPerMinute)*60.0f;
			// Keys are copied to an array because PreloadPlacement removes and re-adds entries,
			// and changing a dictionary while enumerating it throws.
			foreach (var placement in PendingPlacements.Keys.ToArray())
			{
				if (!IsPendingPlacementInProgress(placement))
				{
					var timeSinceLastResult = Time.realtimeSinceStartup - PendingPlacements[placement].preloadResultTimestamp;
					if (timeSinceLastResult >= refreshFrequencySeconds)
					{
						Debug.Log("Preloading new content for placement (timer expired): " + placement);
						PreloadPlacement(placement);
					}
				}
			}
		}
	}
}

public class UpsightMarketServiceReward
{
	public readonly string Name;
	public readonly int Quantity;
	
	public UpsightMarketServiceReward(string name, int quantity)
	{
		Name = name;
		Quantity = quantity;
	}
}

public class UpsightMarketPlacementPayload
{
	public readonly UpsightMarketServiceReward[] Rewards;
	
	/// <summary>
	/// A null argument gives an empty array, so Rewards is never null; dismissals without a reward
	/// produce this empty payload.
	/// </summary>
	public UpsightMarketPlacementPayload(IEnumerable<UpsightMarketServiceReward> rewards = null)
	{
		if (rewards != null)
		{
			Rewards = rewards.ToArray();
		}
		else
		{
			Rewards = new UpsightMarketServiceReward[0];
		}
	}
}

/// <summary>
/// The rejection reason for LoadPlacement when no display can be started for the placement.
/// </summary>
public class NoUpsightPlacementException : Exception
{
	public NoUpsightPlacementException()
	{
	}
}
