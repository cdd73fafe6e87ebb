/*
 * Reports analytics events for screen and scene node changes, progress and costume unlocks,
 * purchases, newly equipped costumes and a player stuck in one spot, each with a JSON context.
 * Awake adds the performance tracker and runs injection, which OnEnable needs for its profile and
 * purchase subscriptions. Update advances the session, screen and scene node timers and polls
 * costumes and the player's grid tile, while the CurrentScreen and CurrentSceneNode setters send
 * exit and enter events and reset their timers. Events also go to GoogleAnalyticsService when it
 * is injected.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using System.Linq;
using ModestTree.Zenject;
using com.cyvetro.services;
using com.cyvetro.Promise;

/// <summary>
/// Pinball critters specific analytics manager.
/// Responsible for handling events that are specific to Pinball critters and sending them out.
/// To do so, it will forward the event data to the shared AnalyticsService, an extensible API
/// for all CyveTro based projects.
/// </summary>
public class PinballAnalyticsManager : Singleton<PinballAnalyticsManager>, ISceneGraphTransitionDelegate {
	
	// Config variables
	public float MaxStuckDuration = 5.0f;
	public float StuckGridSize = 1.0f;
	public string InGameScreenId = "game";
	
	private PerformanceTracker Tracker;
	private float TimeInScreen = 0;
	private float TimeInSceneNode = 0;
	private float TimeInSession = 0;
	/// <summary>
	/// Tile the player occupied on the last eligible frame; null when no player is tracked, so the
	/// next eligible frame starts afresh.
	/// </summary>
	private Vector2? LastPlayerGridTile = null;
	private float StuckDuration = 0;
	
	/// <summary>
	/// Snapshot of equipped costumes, compared in Update to detect newly equipped ones.
	/// </summary>
	private List<string> Equipped = new List<string>();
	
	/// <summary>
	/// The current screen.
	/// </summary>
	private String _CurrentScreen;
	private String CurrentScreen {
		get {
			return _CurrentScreen;
		}
		set {
			// The exit event is sent before TimeInScreen is reset, so its context still carries
			// the old screen's id and duration.
			if (_CurrentScreen != null && _CurrentScreen != value) {
				AnalyticsService.ReportCustomEvent(_CurrentScreen, "exit_screen", null, null, null, null, GetContext());
			}
			if (_CurrentScreen != value) {
				_CurrentScreen = value;
				TimeInScreen = 0;
				if (_CurrentScreen != null) {
					AnalyticsService.ReportCustomEvent(_CurrentScreen, "enter_screen", null, null, null, null, GetContext());
					// The in-game screen is not logged here; SceneNodeBecameActive logs each scene
					// node's name instead.
					if (GoogleAnalyticsService != null && _CurrentScreen != InGameScreenId) {
						GoogleAnalyticsService.LogScreen(_CurrentScreen);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// The current scene node.
	/// </summary>
	private SceneNode _CurrentSceneNode;
	private SceneNode CurrentSceneNode {
		get {
			return _CurrentSceneNode;
		}
		set {
			if (_CurrentSceneNode != null && _CurrentSceneNode != value) {
				AnalyticsService.ReportCustomEvent(_CurrentSceneNode.name, "exit_scene_node", _CurrentSceneNode.World.ID, null, null, null, GetContext());
			}
			
			// Unlike CurrentScreen, reassigning the same node still resets the timer and sends
			// enter_scene_node again.
			_CurrentSceneNode = value;
			TimeInSceneNode = 0;
			
			if (_CurrentSceneNode != null) {
				AnalyticsService.ReportCustomEvent(_CurrentSceneNode.name, "enter_scene_node", _CurrentSceneNode.World.ID, null, null, null, GetContext());
				if (GoogleAnalyticsService != null) {
					GoogleAnalyticsService.LogScreen(_CurrentSceneNode.name);
				}
			}
		}
	}
	
	#region injected services
	[Inject]
	public PinballPurchaseManager PinballPurchaseManager {
		get;
		private set;
	}
	
	[Inject]
	public IUpsightAnalyticsService AnalyticsService {
		get;
		private set;
	}
	
	[InjectOptional]
	public GoogleAnalyticsService GoogleAnalyticsService {
		get;
		private set;
	}
	
	[Inject]
	public PinballPurchaseMap PurchaseMap {
		get;
		private set;
	}

	#endregion

	#region Unity MonoBehavior methods
	void Awake () {
		// Order matters: CheckLevel may send enter_screen, whose context reads Tracker and which
		// goes through the injected AnalyticsService.
		Tracker = gameObject.AddComponent<PerformanceTracker>();
		SuperInjector.SuperInject(this);
		CheckLevel(Application.loadedLevel);
	}
	
	void OnEnable() {
		Equipped = PlayerProfileManager.Instance.Current.GetCostumes().ToList();
		PlayerProfileManager.Instance.Current.OnUnlockProgressMarkerWithId += HandleOnUnlockProgressMarkerWithId;
		PlayerProfileManager.Instance.Current.OnUnlockCostumeSetWithId += HandleOnUnlockCostumeSetWithId;
		PinballPurchaseManager.OnBeginPurchasingCostumePack += HandleOnBeginPurchasingCostumePack;
		PinballPurchaseManager.OnBeginPurchasingWorld += HandleOnBeginPurchasingWorld;
		PinballPurchaseManager.OnBeginPurchasingGoldenTicket += HandleOnBeginPurchasingGoldenTicket;
	}

	void OnDisable() {
		PlayerProfileManager.Instance.Current.OnUnlockProgressMarkerWithId -= HandleOnUnlockProgressMarkerWithId;
		PlayerProfileManager.Instance.Current.OnUnlockCostumeSetWithId -= HandleOnUnlockCostumeSetWithId;
		PinballPurchaseManager.OnBeginPurchasingCostumePack -= HandleOnBeginPurchasingCostumePack;
		PinballPurchaseManager.OnBeginPurchasingWorld -= HandleOnBeginPurchasingWorld;
		PinballPurchaseManager.OnBeginPurchasingGoldenTicket -= HandleOnBeginPurchasingGoldenTicket;
	}
	
	void OnLevelWasLoaded(int level) {
		// Clearing the node first sends exit_scene_node for the old level before the new screen is
		// set.
		CurrentSceneNode = null;
		CheckLevel(level);
	}
	
	void CheckLevel(int level) {
		// The screen id comes from the loaded level's name, not the level index.
		string screenId = GameVarDatabase.AnalyticsScreenIdForRuntimePath(Application.loadedLevelName);
		CurrentScreen = screenId;
	}
	
	public void SceneNodeBecameActive(SceneNode node) {
		// Setting the screen before the node means enter_scene_node's context already carries the
		// in-game screen.
		CurrentScreen = InGameScreenId;
		CurrentSceneNode = node;
	}
	#endregion
	
	private void HandleOnUnlockProgressMarkerWithId(string markerId) {
		// markerId must match a known marker, since First throws when none does.
		ProgressMarkerInfo info = GameVarDatabase.AllMarkers().First(o => o.ID == markerId);
		AnalyticsService.ReportCustomEvent(markerId, "game_progress", "unlock_progress_marker", info.WorldZone, null, null, GetContext());
		if (GoogleAnalyticsService != null) {
			GoogleAnalyticsService.LogEvent("game_progress", "unlock_progress_marker", markerId, null);
		}
	}

	private void HandleOnUnlockCostumeSetWithId(string setId) {
		AnalyticsService.ReportCustomEvent(setId, "game_progress", "unlock_costume_set", null, null, null, GetContext());
		if (GoogleAnalyticsService != null) {
			GoogleAnalyticsService.LogEvent("game_progress", "unlock_costume_set", setId, null);
		}
	}
	
	void HandleOnBeginPurchasingGoldenTicket (IPromise purchase)
	{
		// All three purchase kinds share one coroutine and differ only in SKU and type label.
		StartCoroutine(WaitForWorldPurchase(purchase, PurchaseMap.SkuForGoldenTicket(false), "golden_ticket"));
	}

	void HandleOnBeginPurchasingWorld (IPromise purchase, string id)
	{
		StartCoroutine(WaitForWorldPurchase(purchase, PurchaseMap.SkuForWorldId(id, false), "world"));
	}
	
	void HandleOnBeginPurchasingCostumePack (IPromise purchase, string id)
	{
		StartCoroutine(WaitForWorldPurchase(purchase, PurchaseMap.SkuForCostumeId(id, false), "costume"));
	}

	IEnumerator WaitForWorldPurchase(IPromise purchase, string id, string purchaseType)
	{
		// Unscaled time keeps the measured duration unaffected by time scale changes.
		var initialTime = Time.unscaledTime;
		while (purchase.IsPending()) {
			// Polls once per frame until the promise settles.
			yield return new WaitForEndOfFrame();
		}
		var finalTime = Time.unscaledTime;
		var duration = finalTime - initialTime;

		var extraData = new Dictionary<string, object>();
		extraData.Add("duration", ToTimeSpan(duration));
		string purchaseResult;
		// A resolved promise is a success, a PurchaseCancelledException is a cancel, and any other
		// error is a failure whose type name is added as iap_error. The Google event action joins
		// type and result, for example world_purchase_cancel.
		if (purchase.IsResolved()) {
			purchaseResult = "purchase_success";
		} else if (purchase.Error is PurchaseCancelledException) {
			purchaseResult = "purchase_cancel";
		} else {
			purchaseResult = "purchase_fail";
			extraData.Add("iap_error", purchase.Error.GetType().ToString());
		}

		AnalyticsService.ReportCustomEvent(id, "iap", purchaseType, purchaseResult, null, null, GetContext(extraData));
		if (GoogleAnalyticsService != null) {
			GoogleAnalyticsService.LogEvent("iap", purchaseType + "_" + purchaseResult, id, null);
		}
	}
	
	/// <summary>
	/// Builds JSON with session and perf always, screen and game only when set, then merges
	/// extraData. Dictionary.Add throws on duplicate keys, so extraData must not reuse those names.
	/// </summary>
	private String GetContext(Dictionary<String, object> extraData=null) {
		Dictionary<String, object> data = new Dictionary<string, object>();
		data.Add("session", CreateSessionData());
		data.Add("perf", CreatePerformanceData());

		if (CurrentScreen != null) {
			data.Add("screen", CreateScreenData());
		}
		if (CurrentSceneNode != null) {
			data.Add("game", CreateGameplayData());
		}
		if (extraData != null) {
			foreach (KeyValuePair<string, object> entry in extraData) {
				data.Add(entry.Key, entry.Value);
			}
		}
		
		return Json.Serialize(data);
	}
	
	private object CreateSessionData() {
		Dictionary<string, object> sessionData = new Dictionary<string, object>() {
			{ "id", PlayerProfileManager.Instance.Current.SessNum },
			{ "duration", ToTimeSpan(TimeInSession) }
		};
		return sessionData;
	}
	
	private object CreateScreenData() {
		Dictionary<string, object> screenData = new Dictionary<string, object>() {
			{ "id", CurrentScreen },
			{ "duration", ToTimeSpan(TimeInScreen) }
		};
		return screenData;
	}
	
	private object CreateGameplayData() {
		Dictionary<string, object> gameData = new Dictionary<string, object>() {
			{ "id", CurrentSceneNode.name },
			{ "duration", ToTimeSpan(TimeInSceneNode) }
		};
		return gameData;
	}

	private object CreatePerformanceData() {
		Dictionary<string, object> perfData = new Dictionary<string, object>() {
			{ "fps", Tracker.AverageFPS.ToString("0.00") },
		};
		return perfData;
	}

	private string ToTimeSpan(float seconds) {
		TimeSpan t = TimeSpan.FromSeconds(seconds);
		// Hours use TotalHours so they can exceed 24: 3725 seconds gives 01:02:05, and 90000
		// seconds gives 25:00:00.
		return String.Format("{0:D2}:{1:D2}:{2:D2}", Mathf.FloorToInt((float)t.TotalHours), t.Minutes, t.Seconds);
	}

	void Update() {
		// Unscaled delta keeps these durations in real time regardless of time scale.
		var delta = Time.unscaledDeltaTime;
		TimeInSession += delta;
		TimeInSceneNode += delta;
		TimeInScreen += delta;
		
		// Check if a costume was purchased
		bool equippedCostumeChanged = false;
		var costumes = PlayerProfileManager.Instance.Current.GetCostumes();
		foreach (string s in costumes) {
			// Only costumes missing from the snapshot count, so an unequip alone sends nothing and
			// leaves the snapshot unchanged.
			if (!Equipped.Contains(s)) {
				AnalyticsService.ReportCustomEvent(s, "playerbehaviour", "equipped_costume", null, null, null, GetContext());
				if (GoogleAnalyticsService != null) {
					GoogleAnalyticsService.LogEvent("playerbehaviour", "equipped_costume", s, null);
				}
				equippedCostumeChanged = true;
			}
		}

		if (equippedCostumeChanged) {
			Equipped.Clear();
			// Refreshing the snapshot after reporting keeps each newly equipped costume from being
			// reported again next frame.
			Equipped.AddRange(PlayerProfileManager.Instance.Current.GetCostumes());
		}

		if (GameController.PreexistingInstance != null) {
			var mainPlayer = GameController.PreexistingInstance.PlayerStateManager.MainPlayer;
			// Stuck time counts only while the main player cannot fling and has no control
			// overrides; otherwise tracking resets.
			if (mainPlayer != null && !mainPlayer.IsAbleToFling && !mainPlayer.AreControlOverridesPresent)
			{
				var playerPosition = mainPlayer.Position;
			
				// Subtracting 0.5 before rounding maps positions to tiles of StuckGridSize: with
				// size 1, x of 2.3 gives 1.8 and x of 2.7 gives 2.2, both tile 2.
				var gridX = Mathf.RoundToInt((playerPosition.x / StuckGridSize) - 0.5f);
				var gridY = Mathf.RoundToInt((playerPosition.y / StuckGridSize) - 0.5f);
				
				if (!LastPlayerGridTile.HasValue) {
					LastPlayerGridTile = new Vector2(gridX, gridY);
				} else if (Mathf.RoundToInt((LastPlayerGridTile.Value.x)) != gridX || Mathf.RoundToInt(LastPlayerGridTile.Value.y) != gridY) {
					LastPlayerGridTile = new Vector2(gridX, gridY);
					StuckDuration = 0;
				} else {
					// Stuck time grows only while the tile stays the same; moving to another tile
					// resets it.
					StuckDuration += Time.unscaledDeltaTime;
				}
				
				if (StuckDuration >= MaxStuckDuration) {
					var extraData = new Dictionary<string, object>() {
						{ "stuck", new Dictionary<string, object> () {
								{ "x", gridX },
								{ "y", gridY }
							}
						}
					};

					var context = GetContext(extraData);
					if (GameController.Instance.SceneGraphManager.GetCurrentNode != null) {
						AnalyticsService.ReportCustomEvent(GameController.Instance.SceneGraphManager.GetCurrentNode.name, "playerbehaviour", "stuck", null, null, null, context);
					}
					// Resetting after each report means a player who stays put is reported again
					// every MaxStuckDuration seconds, 5 by default; the reset also happens when no
					// current node lets the event be sent.
					StuckDuration = 0;
				}
			} else {
				LastPlayerGridTile = null;
				StuckDuration = 0;
			}
		} else {
			LastPlayerGridTile = null;
			StuckDuration = 0;
		}
	}
}
