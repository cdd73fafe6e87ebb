/*
 * Tests the market, ads, purchases, analytics and push registration against the started game,
 * resolving services from SuperInjector's container. The SDKs are driven through stubs that record
 * calls and deliver content, dismissals, rewards, ad closes and purchase outcomes on demand. Test
 * data is registered as named resources before the services look it up. Results are checked as
 * recorded call strings, promise states, ad-timer minutes and reported analytics events with their
 * JSON payloads. Every test also fails if the engine recorded an exception.
 */
using System.Collections.Generic;
using System.Linq;
using com.cyvetro.Promise;
using com.cyvetro.services;
using UnityEngine;
using Xunit;

/// <summary>
/// Market placements, ads, analytics and push, from the started game (SuperInjector's container).
/// </summary>
public class MarketTests : SceneTest
{
    /// <summary>
    /// Reads a private static prefix from PinballMarketManager by reflection. A reward named with
    /// this prefix plus a pack id counts as a costume pack reward.
    /// </summary>
    static readonly string PackReward = (string)typeof(PinballMarketManager).GetField("COSTUME_PACK_REWARD_ROOT", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null);

    public override void Dispose()
    {
        // Checked before base teardown, so an exception raised inside the engine during the test
        // fails that test.
        Assert.Empty(Engine.Exceptions);
        base.Dispose();
    }

    static T AddData<T>(string folder, string name) where T : ScriptableObject
    {
        var asset = ScriptableObject.CreateInstance<T>();
        asset.name = name;
        // Registers the asset under "folder/name", so resource loads by that path find it. The
        // asset name therefore has to match the lookups in the test.
        Resources.Register(folder + "/" + name, asset);
        return asset;
    }

    static IList<KontagentAnalyticsService.CustomEvent> Reported
    {
        get { return Singleton<KontagentAnalyticsService>.Instance.ReportedEvents; }
    }

    static string[] Described(IEnumerable<KontagentAnalyticsService.CustomEvent> events)
    {
        // Joins the name and the three string fields with spaces, skipping nulls, so an event with
        // two set parts reads as two words.
        return events.Select(e => string.Join(" ", new[] { e.Name, e.St1, e.St2, e.St3 }.Where(s => s != null))).ToArray();
    }

    [Fact]
    public void UpsightStartsWithTheKeysReportsAppOpensAndRegistersForPush()
    {
        var keys = SuperInjector.AppContainer.Resolve<IUpsightAndroidApiKeySource>();
        // Init receives the key source's token, secret and project number, followed by an app-open
        // request and push registration, in that order.
        Assert.Equal(new[] { "init(" + keys.AndroidAppToken + "," + keys.AndroidAppSecret + "," + keys.GCMProjectNumber + ")", "requestAppOpen", "registerForPushNotifications" }, Upsight.Calls);

        Engine.Step(0.02f);
        Engine.PauseApplication(true);
        Assert.Equal(3, Upsight.Calls.Count);
        Engine.PauseApplication(false);
        // Pausing adds no call. Resuming adds exactly one app-open request, after the three
        // start-up calls.
        Assert.Equal(new[] { "registerForPushNotifications", "requestAppOpen" }, Upsight.Calls.Skip(2));
    }

    [Fact]
    public void UpsightPlacementsPreloadAndSettleForEachOutcome()
    {
        AddData<MarketPlacement>("Data/Placements", "empty");
        AddData<MarketPlacement>("Data/Placements", "rewarding");
        AddData<MarketPlacement>("Data/Placements", "vanishing");
        AddData<MarketPlacement>("Data/Placements", "closing");
        Upsight.DeliverContent("rewarding");
        Upsight.DeliverContent("vanishing");
        Upsight.DeliverContent("closing");
        var market = SuperInjector.AppContainer.Resolve<IUpsightMarketService>();
        // Every registered placement is preloaded, including "empty", in name order. A load before
        // the first step is rejected.
        Assert.Equal(new[] { "preloadContentRequest(closing,)", "preloadContentRequest(empty,)", "preloadContentRequest(rewarding,)", "preloadContentRequest(vanishing,)" }, Upsight.Calls.Where(c => c.StartsWith("preload")));
        Assert.True(market.LoadPlacement("rewarding").IsRejected());
        Engine.Step(0.02f);

        // "empty" received no content, so its load is rejected even after the step.
        Assert.True(market.LoadPlacement("empty").IsRejected());
        var rewarding = market.LoadPlacement("rewarding");
        var vanishing = market.LoadPlacement("vanishing");
        var closing = market.LoadPlacement("closing");
        Engine.Step(0.02f);
        Assert.Contains("sendContentRequest(rewarding)", Upsight.Calls);
        // Each dismissal reason settles its promise differently. Reward resolves with the
        // delivered reward, NoContentTriggeredDismiss rejects, and Close resolves with no rewards.
        Upsight.DeliverDismissal("rewarding", "Reward");
        Upsight.DeliverReward("gems", 3);
        Upsight.DeliverDismissal("vanishing", "NoContentTriggeredDismiss");
        Upsight.DeliverDismissal("closing", "Close");

        UpsightMarketPlacementPayload payload = null;
        // Done runs at once here, which shows the promise already settled during the deliveries.
        rewarding.Done(p => payload = p);
        Assert.Equal("gems", payload.Rewards.Single().Name);
        Assert.Equal(3, payload.Rewards.Single().Quantity);
        Assert.True(vanishing.IsRejected());
        closing.Done(p => payload = p);
        Assert.Empty(payload.Rewards);
    }

    [Fact]
    public void APackRewardUnlocksThePackAndTellsThePlayer()
    {
        AddData<MarketPlacement>("Data/Placements", "shop");
        Upsight.DeliverContent("shop");
        var market = SuperInjector.AppContainer.Resolve<IPinballMarketService>();
        Engine.Step(0.02f);
        var result = market.LoadPlacement("shop");
        Engine.Step(0.02f);
        Upsight.DeliverDismissal("shop", "Reward");
        // The reward name is the reflected prefix plus "ninja", so it records that pack as
        // purchased.
        Upsight.DeliverReward(PackReward + "ninja", 1);

        Assert.True(PlayerProfileManager.Instance.Current.CheckCostumePackPurchaseRecorded("ninja"));
        var alert = Object.FindObjectOfType<AlertBox>();
        Assert.Equal("You unlocked the ninja costume pack.", alert.Message);
        // The placement stays pending until the player dismisses the alert.
        Assert.True(result.IsPending());
        alert.ResolveWithClickedButton(0);
        Assert.True(result.IsResolved());
    }

    [Fact]
    public void WithoutPlacementContentAnAdShowsOnlyOnceTheAdTimerHasRunOut()
    {
        var market = SuperInjector.AppContainer.Resolve<IPinballMarketService>();
        var cache = Singleton<AdCacheService>.Instance;
        // The ad timer starts at 30 minutes.
        Assert.Equal(30f, cache.MinutesRemaining);
        // Queues a user close for the next ad. The first load fails before any ad is shown, so the
        // close is still queued for the load after zeroing.
        GoogleMobileAds.Common.InterstitialClient.UserClosesNextAd();
        // "shop" has no placement content in this test, so the load falls back to an ad, which is
        // refused while the timer is still running.
        Assert.IsType<NoAdmobPlacementException>(market.LoadPlacement("shop").Error);
        Assert.Equal(30f, cache.MinutesRemaining);

        var zeroAdTimer = Make<ZeroAdTimer>();
        // The step lets the new ZeroAdTimer start before it is used.
        Engine.Step(0.02f);
        zeroAdTimer.ZeroTimer();
        Assert.Equal(0f, cache.MinutesRemaining);
        var closed = market.LoadPlacement("shop");
        Assert.IsType<UserClosedAdException>(closed.Error);
        // Closing the ad leaves the timer at 2 minutes.
        Assert.Equal(2f, cache.MinutesRemaining, 3);

        // Cutting 5 minutes from 2 and then a failed load leave the timer at 0, not negative.
        cache.ReduceDelay(5f);
        Assert.IsType<System.Exception>(market.LoadPlacement("shop").Error);
        Assert.Equal(0f, cache.MinutesRemaining);
    }

    [Fact]
    public void TheAdDelayCountsDownInMinutesAndAPurchaseExtendsIt()
    {
        var game = SuperInjector.AppContainer;
        var market = (PinballMarketManager)game.Resolve<IPinballMarketService>();
        var cache = Singleton<AdCacheService>.Instance;
        // 60 steps of 1 s make one minute, so 30 becomes 29.
        Engine.Run(60, 1f);
        Assert.Equal(29f, cache.MinutesRemaining, 3);

        market.PurchaseDelay = 10f;
        var purchases = game.Resolve<IPinballPurchaseManager>();
        // An unpaid purchase leaves the delay unchanged. Only the paid world ticket adds
        // PurchaseDelay's 10 minutes, giving 39.
        purchases.TryPurchaseCostumePackWithId("ninja");
        Assert.Equal(29f, cache.MinutesRemaining, 3);
        OnePF.OpenIAB.PayNextPurchase();
        purchases.TryPurchaseWorldTicketWithId("Jungle");
        Assert.Equal(39f, cache.MinutesRemaining, 3);
    }

    [Fact]
    public void AnalyticsReportScreensSceneNodesAndAStuckBallWithTheirContext()
    {
        AddData<AnalyticsScreenInfo>("Data/Analytics/ScreenInfo", "title").RuntimePath = "Title";
        var node = AddData<SceneNode>("Data/SceneGraph", "Meadow1");
        node.World = AddData<WorldZone>("Data/WorldZones", "Meadow");
        Make<GameInitializer>();
        Application.LoadLevel("Title");
        Engine.Step(0.02f);
        var ball = (GameObject)Object.Instantiate(Resources.Load("Prefabs/PlayerBody"));
        // A kinematic body does not move, which is what leads to the expected stuck report.
        ball.GetComponent<Rigidbody2D>().isKinematic = true;
        Singleton<GameController>.Instance.SceneGraphManager.ActivateNode(node);
        // 300 steps of 0.02 make 6 s. The stuck event's payload carries a game duration of 5 s.
        Engine.Run(300, 0.02f);
        Application.LoadLevel("Title");
        Engine.Step(0.02f);

        // Loading the title screen and then activating the node produce enter and exit events for
        // each screen and node in turn. The stuck event is attributed to Meadow1.
        Assert.Equal(new[] { "title enter_screen", "title exit_screen", "game enter_screen", "Meadow1 enter_scene_node Meadow", "Meadow1 playerbehaviour stuck", "Meadow1 exit_scene_node Meadow", "game exit_screen", "title enter_screen" }, Described(Reported));
        var stuck = System.Text.Json.JsonDocument.Parse(Reported[4].JsonData).RootElement;
        Assert.Equal("Meadow1", stuck.GetProperty("game").GetProperty("id").GetString());
        Assert.Equal("00:00:05", stuck.GetProperty("game").GetProperty("duration").GetString());
        Assert.Equal("game", stuck.GetProperty("screen").GetProperty("id").GetString());
        Assert.Equal(1, stuck.GetProperty("session").GetProperty("id").GetInt32());
        // "50.00" frames per second follows from the fixed 0.02 s step.
        Assert.Equal("50.00", stuck.GetProperty("perf").GetProperty("fps").GetString());
    }

    [Fact]
    public void AnalyticsReportUnlocksPurchaseOutcomesAndNewlyEquippedCostumes()
    {
        AddData<GameProgressMarker>("Data/GameProgressMarkers", "bridge").World = AddData<WorldZone>("Data/WorldZones", "Meadow");
        var purchases = SuperInjector.AppContainer.Resolve<IPinballPurchaseManager>();
        var profile = PlayerProfileManager.Instance.Current;
        profile.UnlockProgressMarker("bridge");
        profile.UnlockCostumeSet("pirates");
        // No payment is queued before the golden ticket, and it is reported as purchase_cancel.
        // Ids are lowercased in the events, so "Jungle" appears as world_jungle.
        purchases.TryPurchaseGoldenTicket();
        OnePF.OpenIAB.PayNextPurchase();
        purchases.TryPurchaseWorldTicketWithId("Jungle");
        OnePF.OpenIAB.FailNextPurchase("Store down");
        purchases.TryPurchaseCostumePackWithId("Ninja");
        profile.SetCostumes(new[] { "hat" });
        Engine.Run(2, 0.02f);

        Assert.Equal(new[] { "bridge game_progress unlock_progress_marker Meadow", "pirates game_progress unlock_costume_set",
            "golden_ticket iap golden_ticket purchase_cancel", "world_jungle iap world purchase_success",
            "costume_pack_ninja iap costume purchase_fail", "hat playerbehaviour equipped_costume" }, Described(Reported));
        var failure = System.Text.Json.JsonDocument.Parse(Reported[4].JsonData).RootElement;
        Assert.Equal("00:00:00", failure.GetProperty("duration").GetString());
        // The failure carries the exception type name, not the "Store down" message. The canceled
        // purchase has no iap_error at all.
        Assert.Equal("System.Exception", failure.GetProperty("iap_error").GetString());
        Assert.False(System.Text.Json.JsonDocument.Parse(Reported[2].JsonData).RootElement.TryGetProperty("iap_error", out _));
    }
}
