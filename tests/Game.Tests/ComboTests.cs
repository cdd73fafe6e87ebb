/*
 * Exercises the combo system end to end in a simulated scene: player balls are moved through
 * trigger zones and the engine is stepped frame by frame, then the combo total, animator
 * parameters, text and profile flags are checked. Every test reads and changes the one
 * ComboController reached through GameController.Instance, so points added by one call carry into
 * the next assertion. MakeZone, MakeBall and PassThrough build and drive the collision cases, and
 * MakeAnimator wires selectors to a frozen animator. MakeBankFactory, Marker and Deposit build a
 * point-bank prefab whose banks take points out of the combo, and teardown fails a test if any
 * engine message threw.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Combos: collectibles and combo zones met by a player ball, the combo's display, and the point
/// banks that take the combo's points.
/// </summary>
public class ComboTests : SceneTest
{
    /// <summary>
    /// Fails any test that left an exception inside an engine message, which also covers objects
    /// built here with no assertions of their own, such as the second renderer in the last test.
    /// </summary>
    public override void Dispose() { Assert.Empty(Engine.Exceptions); base.Dispose(); }

    /// <summary>
    /// Looked up through GameController.Instance on every access, so no earlier lookup is kept
    /// between calls.
    /// </summary>
    static ComboController Combo { get { return GameController.Instance.ComboController; } }

    /// <summary>
    /// Zones are trigger circles, so a ball passes through them and raises trigger callbacks
    /// instead of bouncing off. With no parent the object stays at the scene root, and the position
    /// is set after parenting so x is a world coordinate. Tests place zones at x 0, 3 and 6, apart
    /// from each other and from the ball's rest point at -10.
    /// </summary>
    static T MakeZone<T>(float x, Transform parent = null) where T : Component
    {
        var zone = new GameObject(typeof(T).Name);
        zone.transform.SetParent(parent, false);
        zone.transform.position = new Vector3(x, 0f, 0f);
        zone.AddComponent<CircleCollider2D>().isTrigger = true;
        return zone.AddComponent<T>();
    }

    /// <summary>Puts the ball in the zone for a frame, then out until the zone has seen it leave.</summary>
    static void PassThrough(PlayerBehaviour ball, Component zone)
    {
        ball.transform.position = zone.transform.position;
        Engine.Step(0.02f);
        // -10 is where MakeBall starts, away from every zone, and the three 0.02 s frames give the
        // physics step time to report the exit.
        ball.transform.position = new Vector3(-10f, 0f, 0f);
        Engine.Run(3, 0.02f);
    }

    static PlayerBehaviour MakeBall()
    {
        // Gravity is switched off so the ball stays exactly where PassThrough puts it between
        // steps instead of falling out of the zone.
        var ball = MakePlayer(new Vector2(-10f, 0f));
        ball.rigidbody2D.gravityScale = 0f;
        return ball;
    }

    [Fact]
    public void CollectibleAddsItsModifiersInTurnForPermittedPlayersUntilAComboRefresh()
    {
        // Trace: the Rogue's pass is refused by the Hero filter. The ball's first pass adds 5 and
        // its second adds 3, and with both modifiers used the collectible turns itself off, so the
        // third adds nothing: 5 + 3 = 8 points and 2 collected actions.
        var ball = MakeBall();
        var stranger = MakeBall();
        var collectible = MakeZone<PhysicsCollectible>(0f);
        collectible.ComboModifiers.Add(new ComboModifierInfo(5));
        collectible.ComboModifiers.Add(new ComboModifierInfo(3));
        GiveClass(ball, "Hero");
        GiveClass(stranger, "Rogue");
        collectible.Filter.Result = Permit("Hero");
        var collected = Make<ActionConsumer>();
        collectible.OnCollected.AddActionConsumer(collected);

        PassThrough(stranger, collectible);
        PassThrough(ball, collectible);
        PassThrough(ball, collectible);
        PassThrough(ball, collectible);
        Assert.Equal(8, Combo.CurrentResult.TotalPoints);
        Assert.Equal(2, collected.ConsumePositiveActions());
        Assert.False(collectible.IsCollectible.IsEnabled);

        // A refresh zone met by the Rogue still re-enables the collectible, so the refresh is not
        // filtered by class. The next pass restarts at the first modifier: 8 + 5 = 13.
        PassThrough(stranger, MakeZone<PhysicsRefreshComboZone>(3f));
        Assert.True(collectible.IsCollectible.IsEnabled);
        PassThrough(ball, collectible);
        Assert.Equal(13, Combo.CurrentResult.TotalPoints);

        int damaged = 0;
        // Subscribed only now so the earlier refresh cannot count. Ending the combo zeroes the
        // total and raises the damaged event once.
        Combo.OnComboDamaged += (c, e) => damaged++;
        PassThrough(stranger, MakeZone<PhysicsEndComboZone>(6f));
        Assert.Equal(0, Combo.CurrentResult.TotalPoints);
        Assert.Equal(1, damaged);
    }

    [Fact]
    public void CollectibleKeepsItsIndexOverItsScenesSleepUnlessTheComboWasRefreshedAndLoops()
    {
        // Trace: pass 1 adds 5 before the scene is streamed out and back. Pass 2 resumes at the
        // second modifier for 8, so the index survived the sleep. Pass 3 wraps because Loop is
        // set, adding 5 again for 13.
        var ball = MakeBall();
        PhysicsCollectible collectible = null;
        var world = MakeWorld("Caves");
        var cave = MakeSceneNode("Cave", world, root =>
        {
            collectible = MakeZone<PhysicsCollectible>(0f, root);
            // The UniqueID reached through the Sleep field is given a GUID asset with a fixed id,
            // so the collectible's sleep record can be matched when the cave is streamed back in.
            var id = ScriptableObject.CreateInstance<GUIDScriptableObject>();
            Set(id, "id", "CaveCollectible");
            Set(collectible, "Sleep", collectible.gameObject.AddComponent<UniqueID>());
            Set(collectible.GetComponent<UniqueID>(), "_GUID", id);
            collectible.Loop = true;
            collectible.ComboModifiers.Add(new ComboModifierInfo(5));
            collectible.ComboModifiers.Add(new ComboModifierInfo(3));
        });
        var elsewhere = MakeSceneNode("Elsewhere", world);
        StreamTo(cave);
        PassThrough(ball, collectible);

        StreamTo(elsewhere);
        StreamTo(cave);
        PassThrough(ball, collectible);
        Assert.Equal(8, Combo.CurrentResult.TotalPoints);
        PassThrough(ball, collectible);
        Assert.Equal(13, Combo.CurrentResult.TotalPoints);

        StreamTo(elsewhere);
        // Refreshing while the cave is asleep makes the next pass add the first modifier: 18 is 13
        // + 5, not 13 plus the 3 that follows it in the list.
        Combo.RefreshCombo();
        StreamTo(cave);
        PassThrough(ball, collectible);
        Assert.Equal(18, Combo.CurrentResult.TotalPoints);
    }

    [Fact]
    public void ComboListenerRaisesIncreaseDecreaseAndDamagedAfterItsBaseline()
    {
        // Four points are in place before the listener exists, and the first step lets it take 4
        // as its baseline with no event. Then +3 raises up, -2 raises down, the idle step raises
        // nothing, and ending the combo raises damaged followed by down.
        Combo.ModifyCombo(new ComboModifierInfo(4));
        var listener = Make<ComboListener>();
        var raised = new List<string>();
        listener.OnComboIncrease.AddListener(() => raised.Add("up"));
        listener.OnComboDecrease.AddListener(() => raised.Add("down"));
        listener.OnComboDamaged.AddListener(() => raised.Add("damaged"));
        Engine.Step(0.02f);

        Combo.ModifyCombo(new ComboModifierInfo(3));
        Engine.Step(0.02f);
        Combo.ModifyCombo(new ComboModifierInfo(-2));
        Engine.Step(0.02f);
        Engine.Step(0.02f);
        Combo.EndCombo();
        Engine.Step(0.02f);
        Assert.Equal(new[] { "up", "down", "damaged", "down" }, raised);
    }

    /// <summary>An animator, its time held, that the selectors set by the given parameter names.</summary>
    static Animator MakeAnimator(params (AnimParameterSelector selector, string name)[] parameters)
    {
        var animator = Make<Animator>();
        // Speed 0 freezes the animator's clock, so the parameters and state times read in
        // assertions are the ones the selectors wrote, not ones moved by playback.
        animator.speed = 0f;
        foreach (var p in parameters)
        {
            p.selector.Parent = animator;
            p.selector.Name = p.name;
        }
        return animator;
    }

    [Fact]
    public void ComboRendererTriggersARiseSetsTheTierAndResetsOnARefresh()
    {
        // With tiers 5 and 10, a total of 7 has passed only the first threshold, giving tier 1.
        Combo.Tiers.AddRange(new[] { 5, 10 });
        var renderer = Make<ComboRenderer>();
        var animator = MakeAnimator((renderer.ComboIncreaseTrigger, "Increase"), (renderer.ComboResetTrigger, "Reset"), (renderer.ComboTierState, "Tier"));
        Combo.ModifyCombo(new ComboModifierInfo(7));
        Engine.Step(0.02f);
        Assert.True(animator.GetBool("Increase"));
        Assert.Equal(1, animator.GetInteger("Tier"));

        // Checked with no step in between: the refresh sets Reset and clears Increase at once. The
        // -7 after it is a drop, so Increase stays off.
        Combo.RefreshCombo();
        Assert.True(animator.GetBool("Reset"));
        Assert.False(animator.GetBool("Increase"));
        Combo.ModifyCombo(new ComboModifierInfo(-7));
        Engine.Step(0.02f);
        Assert.False(animator.GetBool("Increase"));
    }

    [Fact]
    public void ComboUIRendererShowsTheTotalAndTriggersOnlyOnAChange()
    {
        // Tiers 5 and 20: after 5 points the Progress state is placed at 5 / 20 = 0.25 of its
        // length.
        Combo.Tiers.AddRange(new[] { 5, 20 });
        var ui = Make<ComboUIRenderer>();
        var animator = MakeAnimator((ui.ComboChangeTrigger, "Change"), (ui.ComboIncreaseTrigger, "Increase"), (ui.ComboDecreaseTrigger, "Decrease"));
        ui.ComboTierState.Parent = animator;
        ui.ComboTierState.StateName = "Progress";
        ui.Text = Make<TextMesh>();
        // The first frame shows 0 without firing Change, since the total has not changed.
        Engine.Step(0.02f);
        Assert.Equal("0", ui.Text.text);
        Assert.False(animator.GetBool("Change"));

        Combo.ModifyCombo(new ComboModifierInfo(5));
        Engine.Step(0.02f);
        Assert.Equal("5", ui.Text.text);
        Assert.True(animator.GetBool("Change"));
        Assert.True(animator.GetBool("Increase"));
        Assert.Equal(0.25f, animator.GetCurrentAnimatorStateInfo(0).normalizedTime, 3);

        // Clearing the trigger by hand and stepping with the total unchanged shows that Change is
        // not fired again every frame.
        animator.ResetTrigger("Change");
        Engine.Step(0.02f);
        Assert.False(animator.GetBool("Change"));
        Combo.EndCombo();
        Engine.Step(0.02f);
        Assert.True(animator.GetBool("Decrease"));
    }

    [Fact]
    public void ChargeCounterPadsTheTotalToThreeDigitsAndPlaysItsSoundOnADrop()
    {
        // Trace: 7 shows as 007. Adding 35 makes 42, shown as 042, with no sound on the rise.
        // Removing 30 drops it to 12, shown as 012, and plays the Drain group on the counter's
        // transform.
        var counter = Make<ChargeCounter>();
        counter.Charge = Make<UnityEngine.UI.Text>();
        counter.sound = ScriptableObject.CreateInstance<AudioObject>();
        counter.sound.name = "Drain";
        Combo.ModifyCombo(new ComboModifierInfo(7));
        Engine.Step(0.02f);
        Assert.Equal("007", counter.Charge.text);
        Combo.ModifyCombo(new ComboModifierInfo(35));
        Engine.Step(0.02f);
        Assert.Equal("042", counter.Charge.text);
        Assert.Empty(MasterAudio.GroupsPlayingOn(counter.transform));

        Combo.ModifyCombo(new ComboModifierInfo(-30));
        Engine.Step(0.02f);
        Assert.Equal("012", counter.Charge.text);
        Assert.Equal(new[] { "Drain" }, MasterAudio.GroupsPlayingOn(counter.transform));
    }

    static GameProgressMarker Marker(string id)
    {
        // Registered under Data/GameProgressMarkers by its id so lookups by marker name find this
        // instance. Its world zone is named Cave.
        var marker = ScriptableObject.CreateInstance<GameProgressMarker>();
        marker.name = id;
        marker.World = ScriptableObject.CreateInstance<WorldZone>();
        marker.World.name = "Cave";
        Resources.Register("Data/GameProgressMarkers/" + id, marker);
        return marker;
    }

    /// <summary>
    /// A factory whose prefab holds a sequencer filled from a "Deposit" dispatcher and three banks;
    /// its level data asks for two, of 4 and 6 points, recording markers "Bank1" and "Bank2".
    /// </summary>
    static PointBankFactory MakeBankFactory()
    {
        // Built as an asset so the factory instantiates a copy, which lands under the factory as
        // PointBank(Clone), the path Deposit looks up.
        var prefab = Engine.CreateAsset(() =>
        {
            var root = new GameObject("PointBank");
            var sequencer = root.AddComponent<PointBankSequencer>();
            Set(sequencer, "OnCompleteDispatcher", root.AddComponent<BooleanDispatcher>());
            var deposit = new GameObject("Deposit").AddComponent<ActionDispatcher>();
            deposit.transform.SetParent(root.transform, false);
            Set(sequencer, "StartFilling", new List<IActionDispatcherContainer> { new IActionDispatcherContainer { Result = deposit } });
            for (int n = 1; n <= 3; n++)
            {
                var bank = new GameObject("Bank" + n).AddComponent<PointBank>();
                bank.transform.SetParent(root.transform, false);
                bank.PointBankNumber = n;
            }
            return root;
        });
        var factory = Make<PointBankFactory>();
        Set(factory, "Prefab", prefab);
        // The level data asks for two banks while the prefab has three, and the tests expect the
        // spare bank to be removed.
        factory.PointBanksFromFact.Add(new PointBankInfo { PointsRequired = 4, CountDuration = 0.1f, Marker = Marker("Bank1") });
        factory.PointBanksFromFact.Add(new PointBankInfo { PointsRequired = 6, CountDuration = 0.1f, Marker = Marker("Bank2") });
        return factory;
    }

    static void Deposit(PointBankFactory factory, int frames = 10)
    {
        // Dispatching the copy's Deposit action starts the sequencer filling. The default 10
        // frames, 0.2 s, outlast the 0.1 s count, so the fill has finished by the time this
        // returns.
        factory.transform.Find("PointBank(Clone)/Deposit").GetComponent<ActionDispatcher>().Dispatch(factory);
        Engine.Run(frames, 0.02f);
    }

    [Fact]
    public void PointBanksFromLevelDataFillInTurnRecordTheirMarkersAndCompleteTheSequence()
    {
        var factory = MakeBankFactory();
        // Trace: 12 points. The first deposit fills the 4-point bank, leaving 8, and moves on to
        // the second bank. The second deposit fills the 6-point bank, leaving 2, records Bank2 and
        // enables the completion dispatcher.
        Combo.ModifyCombo(new ComboModifierInfo(12));
        Engine.Run(2, 0.02f);
        var sequencer = factory.GetComponentInChildren<PointBankSequencer>();
        Assert.Equal(new[] { 4, 6 }, sequencer.Banks.ConvertAll(b => b.PointsRequired));
        Assert.Equal(2, factory.GetComponentsInChildren<PointBank>().Length);
        var complete = (BooleanDispatcher)Get(sequencer, "OnCompleteDispatcher");

        Deposit(factory);
        Assert.Equal(8, Combo.CurrentResult.TotalPoints);
        Assert.Same(sequencer.Banks[1], sequencer.CurrentBank);
        Assert.True(PlayerProfileManager.Instance.Current.CheckFlag("Bank1"));
        Assert.False(complete.IsEnabled);

        Deposit(factory);
        Assert.Equal(2, Combo.CurrentResult.TotalPoints);
        Assert.True(PlayerProfileManager.Instance.Current.CheckFlag("Bank2"));
        Assert.True(complete.IsEnabled);
    }

    [Fact]
    public void ASequenceCompletesWhenTheBankFilledInPlayLeavesOnlyFilledBanks()
    {
        var factory = MakeBankFactory();
        // With Bank2 already recorded in the profile, Bank1 is the only unfilled bank, so a single
        // deposit completes the sequence.
        PlayerProfileManager.Instance.Current.UnlockProgressMarker("Bank2");
        Combo.ModifyCombo(new ComboModifierInfo(12));
        Engine.Run(2, 0.02f);
        var complete = (BooleanDispatcher)Get(factory.GetComponentInChildren<PointBankSequencer>(), "OnCompleteDispatcher");
        Assert.False(complete.IsEnabled);

        Deposit(factory);
        Assert.True(PlayerProfileManager.Instance.Current.CheckFlag("Bank1"));
        Assert.True(complete.IsEnabled);
    }

    [Fact]
    public void RendererPointBankShowsTheCurrentBanksRemainingPointsAndState()
    {
        var factory = MakeBankFactory();
        // With Bank1 already recorded, the current bank is the 6-point one, shown as 6 with one
        // bank filled. After 4 points are added CanFill turns on, and 6 - 4 leaves 2 shown.
        PlayerProfileManager.Instance.Current.UnlockProgressMarker("Bank1");
        var renderer = Make<RendererPointBank>();
        var animator = MakeAnimator((renderer.IsCounting, "Counting"), (renderer.CanFill, "CanFill"), (renderer.NumFilledBanks, "Filled"));
        Engine.Run(2, 0.02f);
        // The sequencer is looked up only after two frames, once the factory has built it.
        renderer.BankSequencer = factory.GetComponentInChildren<PointBankSequencer>();
        Engine.Run(2, 0.02f);
        Assert.Equal("6", renderer.Text.String);
        Assert.Equal(1, animator.GetInteger("Filled"));
        Assert.False(animator.GetBool("CanFill"));

        Combo.ModifyCombo(new ComboModifierInfo(4));
        Engine.Run(2, 0.02f);
        Assert.True(animator.GetBool("CanFill"));
        // Two frames, 0.04 s, fall inside the 0.1 s count, so Counting is still on; the eight
        // frames after them finish it.
        Deposit(factory, 2);
        Assert.True(animator.GetBool("Counting"));
        Engine.Run(8, 0.02f);
        Assert.False(animator.GetBool("Counting"));
        Assert.Equal("2", renderer.Text.String);
    }

    [Fact]
    public void IncrementOnActionCountsWithinItsBoundsAndItsRendererEasesTowardIt()
    {
        var source = Make<ActionDispatcher>();
        // Three dispatches of 0.4 would make 1.2, but the value is held at 1, its upper bound.
        var increment = Build<IncrementOnAction>(null, "ListenTo", ListenTo(source), "Increment", 0.4f);
        var renderer = Make<RendererIncrementOnAction>();
        renderer.Increment = increment;
        renderer.Text = Make<TextMesh>();
        renderer.NumDecimalPoints = 1;
        // The shown value eases toward the current value, so one frame later the text is not yet
        // 1.0 and sixty frames later it is, with one decimal.
        Set(renderer, "Smoothing", new CameraConfigDimension(0.1f, 100f));
        // A second renderer with only a rate animator and no increment is left running, and the
        // teardown check fails the test if it throws.
        Make<RendererIncrementOnAction>().ModulateRate = Make<Animator>();

        source.Dispatch(source);
        source.Dispatch(source);
        source.Dispatch(source);
        Assert.Equal(1f, increment.CurrentValue);
        Engine.Step(0.02f);
        Assert.NotEqual("1.0", renderer.Text.text);
        Engine.Run(60, 0.02f);
        Assert.Equal("1.0", renderer.Text.text);
    }
}
