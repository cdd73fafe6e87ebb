/*
 * Tests world, costume pack and golden ticket availability, the buy menus, the fling handler for
 * pack purchases, and alerts. Worlds and packs are registered as resources. The profile and the
 * configurator are read fresh on each access, so they reflect what a purchase changed. A purchase
 * is held pending by deactivating the purchase service object. OpenIAB.purchaseProduct then
 * delivers the answer after reactivation, paid only when PayNextPurchase or FailNextPurchase was
 * set beforehand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.cyvetro.Promise;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Xunit;

/// <summary>
/// Worlds, tickets, the store and alerts. The billing stand-in answers unpaid unless a test calls
/// OnePF.OpenIAB.PayNextPurchase itself.
/// </summary>
public class StoreTests : SceneTest
{
    public override void Dispose()
    {
        // As in PresentationTest, exceptions are copied before the engine reset and asserted after
        // it.
        var thrown = Engine.Exceptions.ToList();
        base.Dispose();
        Assert.Empty(thrown);
    }

    /// <summary>
    /// The profile is looked up on every access, because the constructor clears the manager's
    /// instance for each test.
    /// </summary>
    static PlayerProfile Profile { get { return PlayerProfileManager.Instance.Current; } }

    static PinballBuildConfigurator Configurator { get { return SuperInjector.AppContainer.Resolve<PinballBuildConfigurator>(); } }

    static WorldZone World(string id, WorldZoneAvailability availability)
    {
        var world = MakeWorld(id);
        world.Availability = availability;
        return world;
    }

    /// <summary>
    /// The parent world may be null, as it is for the Robots pack.
    /// </summary>
    static CostumePack Pack(string id, CostumePackPurchaseMode mode, WorldZone parent)
    {
        var pack = ScriptableObject.CreateInstance<CostumePack>();
        pack.name = id;
        pack.PurchaseMode = mode;
        pack.ParentWorld = parent;
        Resources.Register("Data/CostumePacks/" + id, pack);
        return pack;
    }

    /// <summary>
    /// The component is made a child so it finds its source upward. The mode is applied only to
    /// StateDispatcherBase components and defaults to AlreadyUnlocked.
    /// </summary>
    static T Under<T>(Component parent, FlagDispatcherMode mode = FlagDispatcherMode.AlreadyUnlocked) where T : Component
    {
        var component = Make<T>(typeof(T).Name, parent.transform);
        var flag = component as StateDispatcherBase;
        if (flag != null) flag.DispatchMode = mode;
        return component;
    }

    [Fact]
    public void DispatchersFollowTheAvailabilityOfTheirParentsWorldPackAndTheGoldenTicket()
    {
        var source = Make<WorldZoneSource>();
        source.World = World("Pier", WorldZoneAvailability.AvailableOnlyByPurchase);
        source.gameObject.AddComponent<CostumePackSource>().Pack = Pack("Pirates", CostumePackPurchaseMode.MustPurchase, source.World);
        var worldForSale = Under<WorldAvailabilityDispatcher>(source);
        worldForSale.AvailabilityMode = PinballWorldAvailability.AvailableForPurchase;
        var worldUnlocked = Under<WorldUnlockedDispatcher>(source, FlagDispatcherMode.FreshlyUnlocked);
        var packForSale = Under<CostumePackAvailableForPurchaseDispatcher>(source);
        var packUnavailable = Under<CostumePackUnavailableDispatcher>(source);
        var packUnlocked = Under<CostumePackUnlockedDispatcher>(source, FlagDispatcherMode.FreshlyUnlocked);
        var packSeen = Under<SeenCostumePackDispatcher>(source, FlagDispatcherMode.FreshlyUnlocked);
        var ticketForSale = Under<GoldenTicketAvailabityDispatcher>(source);
        ticketForSale.AvailabilityMode = PinballPurchaseAvailability.AvailableForPurchase;
        var ticketUnlocked = Under<GoldenTicketUnlockedDispatcher>(source, FlagDispatcherMode.FreshlyUnlocked);
        Engine.Step(0.02f);
        // Before any unlock, only the three for-sale dispatchers are on: the world, the pack and
        // the ticket.
        Assert.Equal(new[] { true, false, true, false, false, false, true, false },
            new IBooleanDispatcher[] { worldForSale, worldUnlocked, packForSale, packUnavailable, packUnlocked, packSeen, ticketForSale, ticketUnlocked }.Select(d => d.IsEnabled));

        // The golden ticket alone unlocks the Pier world, so the world and ticket unlocked flags
        // turn on and their for-sale flags turn off. The pack becomes both unlocked and seen.
        Profile.UnlockGoldenTicket();
        Profile.UnlockCostumePack("Pirates");
        Profile.SeeCostumePack("Pirates");
        Engine.Step(0.02f);
        Assert.Equal(new[] { false, true, true, true, false, true },
            new IBooleanDispatcher[] { worldForSale, worldUnlocked, packUnlocked, packSeen, ticketForSale, ticketUnlocked }.Select(d => d.IsEnabled));
    }

    [Fact]
    public void ABuildWithoutPurchasesLocksWhatMustBeBoughtAndFreesTheRest()
    {
        var pier = World("Pier", WorldZoneAvailability.AvailableOnlyByPurchase);
        var beach = World("Beach", WorldZoneAvailability.AvailableByPurchaseOrWhenPurchasesDisabled);
        World("Moon", WorldZoneAvailability.ComingSoon);
        Pack("Pirates", CostumePackPurchaseMode.AvailableByPurchaseOrWhenPurchasesDisabled, pier);
        Pack("Surfers", CostumePackPurchaseMode.AvailableByPurchaseOrWhenPurchasesDisabled, beach);
        Pack("Robots", CostumePackPurchaseMode.MustPurchase, null);
        Profile.UnlockGoldenTicket();
        var web = new PinballBuildConfigurator(PinballBuildTarget.WebStandalone, true, false);

        // Even with the golden ticket in the profile, Pier (purchase only) and Moon (coming soon)
        // stay Unavailable in this build. Beach is Unlocked, and an unregistered id is Invisible.
        Assert.Equal(new[] { PinballWorldAvailability.Unavailable, PinballWorldAvailability.Unlocked, PinballWorldAvailability.Unavailable, PinballWorldAvailability.Invisible },
            new[] { "Pier", "Beach", "Moon", "Nowhere" }.Select(web.GetWorldAvailability));
        // Pirates and Surfers share a mode and differ only in parent world, so Pirates follows
        // Pier's Unavailable. Robots must be bought, and an unknown pack id is Unavailable rather
        // than Invisible.
        Assert.Equal(new[] { PinballPurchaseAvailability.Unavailable, PinballPurchaseAvailability.Unlocked, PinballPurchaseAvailability.Unavailable, PinballPurchaseAvailability.Unavailable },
            new[] { "Pirates", "Surfers", "Robots", "Nowhere" }.Select(web.GetCostumePackAvailability));
        Assert.Equal(PinballPurchaseAvailability.Unavailable, web.GoldenTicketAvailability);
    }

    static BuyMenu OpenBuyMenu(string worldId, out IPromise<BuyMenuPurchaseResult> result)
    {
        // Both menus are asset prefabs, and the buy menu spawns the golden ticket menu from its
        // field.
        var goldPrefab = Engine.CreateAsset(() => new GameObject("BuyGoldenTicketMenu", typeof(BuyGoldenTicketMenu)));
        var prefab = Engine.CreateAsset(() => new GameObject("BuyMenu", typeof(BuyMenu)));
        prefab.GetComponent<BuyMenu>().GoldTicketMenuPrefab = goldPrefab;
        var container = SuperInjector.AppContainer;
        IPromise<BuyMenuPurchaseResult> opened = null;
        container.Resolve<IPinballPurchaseManager>().CreateBuyMenuInfo(worldId)
            .Done(info => opened = BuyMenu.CreateBuyMenu(info, container.Resolve<ModalStack>(), prefab));
        // opened is set only inside Done, so result is null unless the info promise resolves
        // during the call.
        result = opened;
        return Object.FindObjectOfType<BuyMenu>();
    }

    static bool Loading()
    {
        // Loading is true while any BooleanHandle on the loading input manager is enabled.
        return Singleton<LoadingInputManager>.Instance.GetComponents<BooleanHandle>().Any(h => h.enabled);
    }

    [Fact]
    public void UnpaidWorldTicketHoldsTheLoadingHandleUntilTheStoreAnswersThenRejectsWithTheCancelAndUnlocksNothing()
    {
        World("Pier", WorldZoneAvailability.AvailableOnlyByPurchase);
        IPromise<BuyMenuPurchaseResult> result;
        var menu = OpenBuyMenu("Pier", out result);
        Assert.Equal(new[] { "Pier", "$0.99", "$0.99" }, new[] { menu.WorldTitle, menu.SilverPrice, menu.GoldTicketPrice }.Select(s => s.String));

        var store = Singleton<OpenIABPurchaseService>.Instance.gameObject;
        // With the purchase service inactive, the request stays unanswered, so the loading handle
        // stays held and the menu stays open.
        store.SetActive(false);
        menu.Single();
        Engine.Step(0.02f);
        Assert.True(Loading());
        Assert.True(menu.gameObject);

        store.SetActive(true);
        // The answer comes after reactivation. Nothing was marked paid, so it rejects as a cancel,
        // closes the menu, releases loading and leaves Pier for sale.
        OnePF.OpenIAB.purchaseProduct("late answer");
        Engine.Step(0.02f);
        Assert.IsType<PurchaseCancelledException>(result.Error);
        Assert.False(menu.gameObject);
        Assert.False(Loading());
        Assert.Equal(PinballWorldAvailability.AvailableForPurchase, Configurator.GetWorldAvailability("Pier"));
    }

    [Fact]
    public void PaidWorldTicketResolvesAsSilverAndUnlocksOnlyThatWorld()
    {
        World("Pier", WorldZoneAvailability.AvailableOnlyByPurchase);
        World("Beach", WorldZoneAvailability.AvailableOnlyByPurchase);
        IPromise<BuyMenuPurchaseResult> result;
        var menu = OpenBuyMenu("Pier", out result);

        // Marking the next purchase paid makes Single resolve as a silver ticket that unlocks Pier
        // only; Beach stays for sale.
        OnePF.OpenIAB.PayNextPurchase();
        menu.Single();
        Engine.Step(0.02f);
        Assert.Equal(BuyMenuPurchaseResult.PurchasedSilverTicket, result.Result);
        Assert.False(menu.gameObject);
        Assert.Equal(new[] { PinballWorldAvailability.Unlocked, PinballWorldAvailability.AvailableForPurchase }, new[] { "Pier", "Beach" }.Select(Configurator.GetWorldAvailability));
    }

    [Fact]
    public void AllHandsOverToTheGoldenTicketMenuWhosePurchaseUnlocksEveryWorld()
    {
        World("Pier", WorldZoneAvailability.AvailableOnlyByPurchase);
        World("Beach", WorldZoneAvailability.AvailableOnlyByPurchase);
        IPromise<BuyMenuPurchaseResult> result;
        var menu = OpenBuyMenu("Pier", out result);
        // All closes the world menu and opens the golden ticket menu.
        menu.All();
        Engine.Step(0.02f);
        var gold = Object.FindObjectOfType<BuyGoldenTicketMenu>();
        Assert.False(menu.gameObject);
        Assert.Equal("$0.99", gold.GoldTicketPrice.String);

        OnePF.OpenIAB.PayNextPurchase();
        gold.TryPurchase();
        Engine.Step(0.02f);
        Assert.Equal(BuyMenuPurchaseResult.PurchasedGoldenTicket, result.Result);
        Assert.False(gold.gameObject);
        // The golden ticket unlocks Beach even though the menu was opened for Pier.
        Assert.Equal(PinballWorldAvailability.Unlocked, Configurator.GetWorldAvailability("Beach"));
    }

    static PurchaseCostumePackFlingHandler PackHandler(CostumePack pack, Action<FlingResult> onFling)
    {
        var source = Make<CostumePackSource>();
        source.Pack = pack;
        // The handler is a child named Client under the pack source. The first frame wakes it,
        // then allowing drag and one more frame opens its purchase modal.
        var handler = Make<PurchaseCostumePackFlingHandler>("Client", source.transform);
        handler.OnFling += r => onFling(r);
        Engine.Step(0.02f);
        handler.CanDrag = true;
        Engine.Step(0.02f);
        return handler;
    }

    static Text ModalTitle()
    {
        // Returns null when no modal is open, which the tests use to check that it closed.
        var modal = GameObject.Find("Modal");
        return modal ? modal.GetComponent<Text>() : null;
    }

    static Button Accept()
    {
        return ModalTitle().GetComponentsInChildren<Button>()[0];
    }

    [Fact]
    public void UnpaidPackPurchaseIsNotAlertedAndBouncesThePlayerBack()
    {
        var pack = Pack("Pirates", CostumePackPurchaseMode.MustPurchase, null);
        FlingResult fling = null;
        var handler = PackHandler(pack, r => fling = r);
        // Opening the modal already marks the pack as seen.
        Assert.True(Profile.CheckSeenCostumePack("Pirates"));
        Assert.Equal("Buy the Pirates costume pack?", ModalTitle().text);
        Assert.Equal("Buy for $0.99", Accept().GetComponentInChildren<Text>().text);

        // The unpaid purchase bounces the player back with the rejection impulse and closes the
        // modal. It shows no alert and records no purchase.
        Accept().onClick.Invoke();
        Engine.Run(3, 0.02f);
        Assert.Equal(handler.ImpulseOnRejection, fling.Impulse);
        Assert.Null(ModalTitle());
        Assert.Null(Object.FindObjectOfType<AlertBox>());
        Assert.False(Profile.CheckCostumePackPurchaseRecorded("Pirates"));
    }

    [Fact]
    public void PaidPackPurchaseUnlocksThePackAndFlingsWithNoImpulse()
    {
        var pack = Pack("Pirates", CostumePackPurchaseMode.MustPurchase, null);
        FlingResult fling = null;
        PackHandler(pack, r => fling = r);
        OnePF.OpenIAB.PayNextPurchase();
        Accept().onClick.Invoke();
        Engine.Run(3, 0.02f);
        // A paid purchase flings with zero impulse and unlocks the pack.
        Assert.Equal(0f, fling.Impulse);
        Assert.Equal(PinballPurchaseAvailability.Unlocked, Configurator.GetCostumePackAvailability("Pirates"));
    }

    [Fact]
    public void AStoreErrorIsAlertedAndTheFlingWaitsForItsAnswer()
    {
        var pack = Pack("Pirates", CostumePackPurchaseMode.MustPurchase, null);
        FlingResult fling = null;
        var handler = PackHandler(pack, r => fling = r);
        var store = Singleton<OpenIABPurchaseService>.Instance.gameObject;
        store.SetActive(false);
        Accept().onClick.Invoke();
        Engine.Run(3, 0.02f);
        Assert.True(Loading());

        store.SetActive(true);
        // The failure's message is what the alert displays.
        OnePF.OpenIAB.FailNextPurchase("Billing unavailable");
        OnePF.OpenIAB.purchaseProduct("late answer");
        Engine.Run(2, 0.02f);
        var alert = Object.FindObjectOfType<AlertBox>();
        Assert.Equal("Billing unavailable", alert.Message);
        Assert.False(Loading());
        // The fling waits until the alert is dismissed, and then it bounces with the rejection
        // impulse.
        Assert.Null(fling);

        alert.GetComponentInChildren<Button>().onClick.Invoke();
        Engine.Run(2, 0.02f);
        Assert.Equal(handler.ImpulseOnRejection, fling.Impulse);
    }

    [Fact]
    public void TakingTheDragAwayWhileThePurchaseIsPendingLiftsTheLoadingBlock()
    {
        var handler = PackHandler(Pack("Pirates", CostumePackPurchaseMode.MustPurchase, null), r => { });
        Singleton<OpenIABPurchaseService>.Instance.gameObject.SetActive(false);
        Accept().onClick.Invoke();
        Engine.Run(3, 0.02f);
        Assert.True(Loading());

        // Taking the drag away releases the loading handle even though the purchase is still
        // unanswered.
        handler.CanDrag = false;
        Engine.Step(0.02f);
        Assert.False(Loading());
    }

    [Fact]
    public void AlertShowsTitleMessageAndButtonsOnTheModalStackAndResolvesWithTheClickedIndex()
    {
        // OK becomes the only cancel button, while Retry and Quit go under ExtraButtons.
        var result = AlertBox.Alert("Oops", "No store", "OK", "Retry", "Quit");
        Engine.Step(0.02f);
        var alert = Object.FindObjectOfType<AlertBox>();
        Assert.Equal(new[] { "Oops", "No store" }, new[] { alert.Title, alert.Message });
        Assert.Equal(new[] { "OK" }, alert.transform.Find("CancelButtons").GetComponentsInChildren<Text>().Select(t => t.text));
        var extra = alert.transform.Find("ExtraButtons").GetComponentsInChildren<Button>();
        Assert.Equal(new[] { "Retry", "Quit" }, extra.Select(b => b.GetComponentInChildren<Text>().text));
        // The modal stack's private list records the alert with the Alert category.
        var modals = (List<KeyValuePair<GameObject, int>>)Get(Singleton<ModalStack>.Instance, "Modals");
        Assert.Contains(new KeyValuePair<GameObject, int>(alert.gameObject, (int)ModalCategories.Alert), modals);

        // Quit is index 2, counting the cancel button as 0. The first click settles the result and
        // closes the alert, so the later Retry click does not change it.
        extra[1].onClick.Invoke();
        extra[0].onClick.Invoke();
        Assert.Equal(2, result.Result);
        Assert.False(alert.gameObject);
    }

    [Fact]
    public void DestroyingAnUnansweredAlertRejectsIt()
    {
        var result = AlertBox.Alert("Oops", "No store", "OK");
        Engine.Step(0.02f);
        // Destroying the alert before any click rejects its promise.
        Object.Destroy(Object.FindObjectOfType<AlertBox>().gameObject);
        Engine.Step(0.02f);
        Assert.True(result.IsRejected());
    }
}
