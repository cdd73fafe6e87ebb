using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The level's dispatch logic: dispatchers, consumers and the components that join them.
/// </summary>
public class LevelLogicTests : SceneTest
{
    static List<IActionDispatcherContainer> ListenTo(IActionDispatcher dispatcher)
    {
        return new List<IActionDispatcherContainer> { new IActionDispatcherContainer { Result = dispatcher } };
    }

    [Fact]
    public void ActionDispatcherRelaysActionsToItsConsumerInOneBatch()
    {
        var dispatcher = Make<ActionDispatcher>();
        var consumer = Make<ActionConsumer>();
        int notified = 0;
        consumer.OnPendingActionsDelegate = () => notified++;
        dispatcher.AddActionConsumer(consumer);

        dispatcher.Dispatch(dispatcher);
        dispatcher.Dispatch(dispatcher, ActionDispatcherState.Default);

        Assert.Equal(1, notified);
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
        Engine.Step(0.02f);

        source.Dispatch(source);
        source.Dispatch(source, ActionDispatcherState.Default);

        var events = consumer.ConsumableActions.ToList();
        Assert.Equal(new[] { false, true }, events.Select(e => e.State.IsPositive));
        Assert.All(events, e => Assert.Same(inverter, e.Dispatcher));
        Assert.All(events, e => Assert.Same(source, e.Sender));
    }

    [Fact]
    public void BooleanInverterPublishesTheInverseOfItsSourceAndFollowsIt()
    {
        var source = Make<BooleanDispatcher>();
        var inverterObject = new GameObject("Inverter");
        inverterObject.SetActive(false);
        var inverter = inverterObject.AddComponent<BooleanInverter>();
        Set(inverter, "DispatcherToInvert", new IBooleanDispatcherContainer { Result = source });
        inverterObject.SetActive(true);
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

        Engine.Run(28, 0.02f);
        Assert.False(consumer.HasPendingActions);
        Engine.Run(25, 0.02f);
        Assert.Equal(1, consumer.ConsumeActions());
    }
}
