/*
 * Drives the level's dispatch components through the test engine and checks which actions and
 * boolean states reach their consumers. Each test builds dispatchers with Make or Build, wires
 * sources in through private fields with ListenTo and Set, attaches consumers, and then fires
 * actions or advances time. Components that react on a frame need Frame or Engine steps between
 * dispatches. The combo controller is the running game's shared one. The last tests stream between
 * scene nodes to check which state survives a sleep.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The level's dispatch logic: dispatchers, consumers and the components that join them.
/// </summary>
public class LevelLogicTests : SceneTest
{
    /// <summary>
    /// Reads the consumer's queued actions in order as their positive flags, so a test can compare
    /// the whole sequence with one array.
    /// </summary>
    static List<bool> Heard(ActionConsumer consumer)
    {
        return consumer.ConsumableActions.Select(e => e.State.IsPositive).ToList();
    }

    /// <summary>
    /// Makes a fresh consumer and registers it on the dispatcher, returning it so the test can
    /// inspect what arrived.
    /// </summary>
    static ActionConsumer Listen(IActionDispatcher dispatcher)
    {
        var consumer = Make<ActionConsumer>();
        dispatcher.AddActionConsumer(consumer);
        return consumer;
    }

    /// <summary>A UniqueID whose identifier asset holds the object's name, as a scene saves it.</summary>
    static UniqueID Id(GameObject go)
    {
        var guid = ScriptableObject.CreateInstance<GUIDScriptableObject>();
        // The asset's private id takes the object's name, so the saved key follows whatever name
        // the object was given.
        Set(guid, "id", go.name);
        var id = go.AddComponent<UniqueID>();
        Set(id, "_GUID", guid);
        return id;
    }

    static void Frame()
    {
        // One 0.02 second step, the same step size the other tests use, so per-frame components
        // such as gates and combo gates can react.
        Engine.Step(0.02f);
    }

    /// <summary>
    /// Reads through GameController.Instance on every access, so all tests share the running game's
    /// single combo controller.
    /// </summary>
    static ComboController Combo { get { return GameController.Instance.ComboController; } }

    [Fact]
    public void ActionDispatcherRelaysActionsToItsConsumerInOneBatch()
    {
        var dispatcher = Make<ActionDispatcher>();
        var consumer = Make<ActionConsumer>();
        int notified = 0;
        // Counts notifications. The expected count of 1 for two dispatches shows the consumer is
        // told once per batch, not once per action.
        consumer.OnPendingActionsDelegate = () => notified++;
        dispatcher.AddActionConsumer(consumer);

        dispatcher.Dispatch(dispatcher);
        dispatcher.Dispatch(dispatcher, ActionDispatcherState.Default);

        Assert.Equal(1, notified);
        // Only the first dispatch counts: a dispatch with no state is positive, while
        // ActionDispatcherState.Default is not.
        Assert.Equal(1, consumer.ConsumePositiveActions());
        Assert.False(consumer.HasPendingActions);
    }

    [Fact]
    public void ActionInverterPassesActionsOnWithTheStateFlipped()
    {
        var source = Make<ActionDispatcher>();
        var inverter = Make<ActionInverter>();
        Set(inverter, "ListenTo", ListenTo(source));
        var consumer = Make<ActionConsumer>();
        inverter.AddActionConsumer(consumer);
        // One step runs before the source fires, so the inverter has had a frame to start up with
        // its source field set.
        Engine.Step(0.02f);

        source.Dispatch(source);
        source.Dispatch(source, ActionDispatcherState.Default);

        var events = consumer.ConsumableActions.ToList();
        // A positive input comes out as false and a Default input comes out as true, in the same
        // order.
        Assert.Equal(new[] { false, true }, events.Select(e => e.State.IsPositive));
        // The inverter becomes the dispatcher, but the sender stays the original source.
        Assert.All(events, e => Assert.Same(inverter, e.Dispatcher));
        Assert.All(events, e => Assert.Same(source, e.Sender));
    }

    [Fact]
    public void BooleanInverterPublishesTheInverseOfItsSourceAndFollowsIt()
    {
        var source = Make<BooleanDispatcher>();
        var inverter = Build<BooleanInverter>(null, "DispatcherToInvert", new IBooleanDispatcherContainer { Result = source });
        // The source starts disabled, so the inverter is enabled from the start without any event.
        Assert.True(inverter.IsEnabled);

        source.SetEnabled(source, true);
        Assert.False(inverter.IsEnabled);
        source.SetEnabled(source, false);
        Assert.True(inverter.CurrentState.IsPositive);
    }

    [Fact]
    public void PulsingActionDispatcherFiresWithinItsDelayRange()
    {
        var pulser = Make<PulsingActionDispatcher>();
        pulser.MinDuration = 0.6f;
        pulser.MaxDuration = 1f;
        var consumer = Make<ActionConsumer>();
        pulser.AddActionConsumer(consumer);

        // 28 steps of 0.02 make 0.56 s, still below the 0.6 s minimum, so nothing may fire yet.
        Engine.Run(28, 0.02f);
        Assert.False(consumer.HasPendingActions);
        // 25 more steps bring the total to 1.06 s, past the 1 s maximum. Exactly one pulse is
        // expected.
        Engine.Run(25, 0.02f);
        Assert.Equal(1, consumer.ConsumeActions());
    }

    [Fact]
    public void BooleanRelaysPassOnOnlyChanges()
    {
        var dispatcher = Make<BooleanDispatcher>();
        var booleans = Make<BooleanConsumer>();
        dispatcher.AddBooleanConsumer(booleans);
        var source = Make<ActionDispatcher>();
        var flipper = Build<FlipperBooleanDispatcher>(null, "ListenTo", ListenTo(source));
        var flips = Listen(flipper);

        // The second `true` repeats the current state, so the consumer should hear only true and
        // then false.
        dispatcher.SetEnabled(dispatcher, true);
        dispatcher.SetEnabled(dispatcher, true);
        dispatcher.SetEnabled(dispatcher, false);
        // The flipper toggles on each positive action: on, then off. The Default action is
        // ignored, so it ends disabled.
        source.Dispatch(source);
        source.Dispatch(source);
        source.Dispatch(source, ActionDispatcherState.Default);

        var events = new List<BooleanDispatcherEvent>();
        booleans.ConsumeActions(events);
        Assert.Equal(new[] { true, false }, events.Select(e => e.State.IsPositive));
        Assert.Equal(new[] { true, false }, Heard(flips));
        Assert.False(flipper.IsEnabled);
    }

    [Fact]
    public void AClickDispatchesAndTheWaitActsAfterTheLastOne()
    {
        var button = Make<UnityEngine.UI.Button>();
        var click = button.gameObject.AddComponent<DispatchOnAction>();
        button.onClick.AddListener(click.click);
        // The wait of 0.5 s restarts on every click, and its output is read through a separate
        // consumer.
        var wait = Build<OnActionWaitAction>(null, "ListenTo", ListenTo(click.Dispatch), "n", 0.5f);
        var waited = Listen(wait.OnWaited);

        button.onClick.Invoke();
        Engine.Run(20, 0.02f);
        button.onClick.Invoke();
        // This is 0.8 s after the first click but only 0.4 s after the second, so the wait has not
        // acted yet.
        Engine.Run(20, 0.02f);
        Assert.False(waited.HasPendingActions);
        // 0.6 s after the last click the wait has passed, and exactly one positive action is
        // heard.
        Engine.Run(10, 0.02f);
        Assert.Equal(new[] { true }, Heard(waited));
    }

    [Fact]
    public void TimedBooleanRunsOnScaledOrUndilatedTime()
    {
        // Requests a time-dilation override at scale 0.5 and jumps straight to it, so scaled time
        // runs at half speed from the first step.
        var slow = TimeDilationManager.Instance.RequestOverride();
        slow.Config = ScriptableObject.CreateInstance<TimeDilationConfig>();
        slow.Config.TimeScale = 0.5f;
        TimeDilationManager.Instance.JumpTo(0.5f);
        var source = Make<ActionDispatcher>();
        var scaled = Build<TimedBooleanOnAction>(null, "ListenTo", ListenTo(source), "Timer", 0.5f);
        var undilated = Build<TimedBooleanOnAction>(null, "ListenTo", ListenTo(source), "Timer", 0.5f, "IgnoreTimeDilation", true);

        source.Dispatch(source);
        Assert.True(scaled.BooleanDispatcher.IsEnabled && undilated.BooleanDispatcher.IsEnabled);
        // 30 steps make 0.6 real seconds. The undilated timer of 0.5 s has expired, while the
        // scaled one has seen only 0.3 s.
        Engine.Run(30, 0.02f);
        Assert.True(scaled.BooleanDispatcher.IsEnabled);
        Assert.False(undilated.BooleanDispatcher.IsEnabled);
        // After 55 steps in all, 1.1 real seconds, the scaled timer has counted 0.55 s and turns
        // off too.
        Engine.Run(25, 0.02f);
        Assert.False(scaled.BooleanDispatcher.IsEnabled);
    }

    [Fact]
    public void MinimumComboGateIsOnWhileTheTotalReachesItsMinimum()
    {
        var gate = Make<MinimumComboGate>();
        gate.MinPoints = 10;
        // A total of 6 is below the minimum of 10. The added 4 brings it to exactly 10, which
        // counts as reaching the minimum.
        Combo.ModifyCombo(new ComboModifierInfo(6));
        Frame();
        Assert.False(gate.Gate.IsEnabled);
        Combo.ModifyCombo(new ComboModifierInfo(4));
        Frame();
        Assert.True(gate.Gate.IsEnabled);
        // Ending the combo drops the total, so after a frame the gate turns off again.
        Combo.EndCombo();
        Frame();
        Assert.False(gate.Gate.IsEnabled);
    }

    [Fact]
    public void InAnimationStateDispatcherIsOnInItsStatePastItsTime()
    {
        var animator = Make<Animator>();
        var dispatcher = Make<InAnimationStateDispatcher>();
        dispatcher.State = new AnimStateHandle { Parent = animator, StateName = "Open" };
        dispatcher.AtOrAboveNormalizedTime = 0.5f;
        var heard = Listen(dispatcher);

        animator.Play("Open");
        // Two 0.3 s steps leave the Open state short of normalized time 0.5. The third step
        // carries it past that threshold.
        Engine.Run(2, 0.3f);
        Assert.False(dispatcher.IsEnabled);
        Engine.Step(0.3f);
        Assert.True(dispatcher.IsEnabled);
        animator.Play("Closed");
        Engine.Run(3, 0.3f);
        // The consumer hears exactly one on and one off across the whole run, with no repeats for
        // the steps spent inside the state.
        Assert.Equal(new[] { true, false }, Heard(heard));
    }

    [Fact]
    public void BuildDispatchersFollowTheBuildTargetAndInputType()
    {
        // The targets are flags combined with `|`. The set without Other is off, and the set that
        // includes Other is on under the test build.
        var mobile = Build<BuildConfigurationBooleanDispatcher>(null, "Targets", PinballBuildTarget.iOS | PinballBuildTarget.Android);
        var other = Build<BuildConfigurationBooleanDispatcher>(null, "Targets", PinballBuildTarget.Other | PinballBuildTarget.iOS);
        var mouse = Make<IsMousePointerDispatcher>();

        Assert.False(mobile.IsEnabled);
        Assert.True(other.IsEnabled);
        Assert.True(mouse.IsEnabled);
    }

    [Fact]
    public void GateLatchesItsSourcesUntilAComboRefreshOrItsResetOn()
    {
        var a = Make<ActionDispatcher>();
        var b = Make<ActionDispatcher>();
        var reset = Make<ActionDispatcher>();
        // The gate needs both a and b to latch before it clears. A separate reset source drops
        // whatever it has latched.
        var gate = Build<ActionGate>(null, "ListenTo", ListenTo(a, b), "ResetOn", ListenTo(reset));
        Frame();

        a.Dispatch(a);
        Frame();
        Assert.False(gate.GateCleared.IsEnabled);
        b.Dispatch(b);
        Frame();
        Assert.True(gate.GateCleared.IsEnabled);
        // A combo refresh clears the gate after a frame, with no reset dispatch needed.
        Combo.RefreshCombo();
        Frame();
        Assert.False(gate.GateCleared.IsEnabled);

        a.Dispatch(a);
        Frame();
        // The reset discards a's latch, so b alone afterwards cannot clear the gate.
        reset.Dispatch(reset);
        Frame();
        b.Dispatch(b);
        Frame();
        Assert.False(gate.GateCleared.IsEnabled);
    }

    [Fact]
    public void SimultaneousGatesClearWhileAllOrAnySourceIsOn()
    {
        var a = Make<BooleanDispatcher>();
        var b = Make<BooleanDispatcher>();
        // The two gates differ only in BooleanMode. The first needs both sources on at the same
        // moment, the second accepts any one.
        var all = Build<ActionGate>(null, "ListenTo", ListenTo(a, b), "PersistenceMode", ActionGatePersistenceMode.SimultaneouslyPositive);
        var any = Build<ActionGate>(null, "ListenTo", ListenTo(a, b), "PersistenceMode", ActionGatePersistenceMode.SimultaneouslyPositive, "BooleanMode", ActionGateBooleanMode.Any);

        a.SetEnabled(a, true);
        Frame();
        Assert.False(all.GateCleared.IsEnabled);
        Assert.True(any.GateCleared.IsEnabled);
        b.SetEnabled(b, true);
        Frame();
        Assert.True(all.GateCleared.IsEnabled);
        // With a off and b still on, the all-gate drops while the any-gate stays clear.
        a.SetEnabled(a, false);
        Frame();
        Assert.False(all.GateCleared.IsEnabled);
        Assert.True(any.GateCleared.IsEnabled);
    }

    [Fact]
    public void ToggleFlipsOnPositiveActionsAndIsForcedOffByAComboRefresh()
    {
        var source = Make<ActionDispatcher>();
        var toToggle = Make<BooleanDispatcher>();
        Build<ActionToggle>(null, "ListenTo", ListenTo(source), "ToToggle", toToggle);

        source.Dispatch(source);
        Assert.True(toToggle.IsEnabled);
        // A Default action does not toggle. Only positive actions flip the target.
        source.Dispatch(source, ActionDispatcherState.Default);
        Assert.True(toToggle.IsEnabled);
        source.Dispatch(source);
        Assert.False(toToggle.IsEnabled);
        // This positive flips the target back on. The combo refresh then forces it off regardless.
        source.Dispatch(source);
        Combo.RefreshCombo();
        Assert.False(toToggle.IsEnabled);
    }

    [Fact]
    public void SequentialSwitchRoutesToItsCurrentStepAndLoops()
    {
        var input = Make<ActionDispatcher>();
        var increment = Make<ActionDispatcher>();
        var steps = new List<ActionSequentialSwitch.SequentialGate> { new(), new(), new() };
        // Three steps with looping. Increment moves the current step, and input is routed only to
        // the current step's output.
        var sw = Build<ActionSequentialSwitch>(null, "ActionInput", ListenTo(input), "IncrementOn", ListenTo(increment), "Sequence", steps, "Loop", true);
        var heard = steps.Select(s => Listen(s.ActionOutputOverride)).ToList();
        Assert.True(sw.IsActiveDispatcher(0).IsEnabled);

        // The step moves from 0 to 1 before the positive input, so step 1 hears true.
        increment.Dispatch(increment);
        input.Dispatch(input);
        Assert.True(sw.IsActiveDispatcher(1).IsEnabled);
        Assert.False(sw.IsActiveDispatcher(0).IsEnabled);
        // Two increments go from 1 to 2, and then looping brings the step back to 0, which
        // receives the Default input as false.
        increment.Dispatch(increment);
        increment.Dispatch(increment);
        input.Dispatch(input, ActionDispatcherState.Default);

        Assert.Equal(new[] { false }, Heard(heard[0]));
        Assert.Equal(new[] { true }, Heard(heard[1]));
        // Step 2 was never current when input arrived, so its consumer hears nothing.
        Assert.Empty(Heard(heard[2]));
    }

    [Fact]
    public void GateToggleAndSwitchKeepTheirStateAcrossTheirScenesSleepUnlessTheComboRefreshed()
    {
        // The locals are declared outside because the scene builder lambda assigns them.
        ActionDispatcher a = null, b = null;
        ActionGate gate = null;
        BooleanDispatcher toggled = null;
        ActionSequentialSwitch sw = null;
        var world = MakeWorld("Logic");
        var room = MakeSceneNode("LogicRoom", world, root =>
        {
            a = Make<ActionDispatcher>("A", root);
            b = Make<ActionDispatcher>("B", root);
            toggled = Make<BooleanDispatcher>("Toggled", root);
            gate = Build<ActionGate>(root, "ListenTo", ListenTo(a, b));
            var toggle = Build<ActionToggle>(root, "ListenTo", ListenTo(a), "ToToggle", toggled);
            var steps = new List<ActionSequentialSwitch.SequentialGate> { new(), new() };
            // ResetWithCombo makes the switch return to step 0 when the combo refreshes.
            sw = Build<ActionSequentialSwitch>(root, "IncrementOn", ListenTo(a), "Sequence", steps, "ResetGate", ActionGateResetMode.ResetWithCombo);
            // Gives each of the three stateful components a UniqueID as its Sleep key, which is
            // what lets their state be kept across streaming.
            foreach (var saved in new Component[] { gate, toggle, sw }) Set(saved, "Sleep", Id(saved.gameObject));
        });
        var elsewhere = MakeSceneNode("Elsewhere", world);
        StreamTo(room);

        // One positive action latches a in the gate, turns the toggle on and moves the switch to
        // step 1.
        a.Dispatch(a);
        Frame();
        StreamTo(elsewhere);
        // After leaving the node and coming back, all three kept their state. That is why b alone
        // now clears the gate.
        StreamTo(room);
        Assert.True(toggled.IsEnabled);
        Assert.True(sw.IsActiveDispatcher(1).IsEnabled);
        b.Dispatch(b);
        Frame();
        Assert.True(gate.GateCleared.IsEnabled);

        StreamTo(elsewhere);
        // The refresh happens while the room is streamed out, yet on return the gate, toggle and
        // switch all come back reset.
        Combo.RefreshCombo();
        StreamTo(room);
        b.Dispatch(b);
        Frame();
        Assert.False(gate.GateCleared.IsEnabled);
        Assert.False(toggled.IsEnabled);
        Assert.True(sw.IsActiveDispatcher(0).IsEnabled);
    }

    [Fact]
    public void PromiseDeliversItsResolutionOnceToConsumersAddedBeforeOrAfter()
    {
        var promise = Make<PromiseDispatcher>();
        var early = Listen(promise);
        promise.Resolve(promise);
        // A second resolve from another sender adds nothing. Each consumer receives a single
        // positive action.
        promise.Resolve(Make<ActionDispatcher>());
        Frame();
        // This consumer is added after resolution and still receives the resolution.
        var late = Listen(promise);

        Assert.Equal(new[] { true }, Heard(early));
        Assert.Equal(new[] { true }, Heard(late));
        Assert.True(promise.IsResolved);
    }
}
