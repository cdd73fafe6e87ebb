/*
 * Defines the event that tags an action with a player, and its serializable dispatcher container.
 * It also provides helpers that drain a PlayerActionConsumer into the players of its positive
 * events, and one that registers a consumer with every container that holds a dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

public static class PlayerActionConsumerExtensions {
    /// <summary>
    /// Drains every pending event, so negative events are discarded too. Duplicate players
    /// collapse: events for A, B, A give the set {A, B}.
    /// </summary>
    public static HashSet<IPlayer> ConsumePositiveActions(this PlayerActionConsumer c) {
        var s = new HashSet<IPlayer>();
        foreach (var e in c.ConsumableActions) {
            if (e.State.IsPositive)
                s.Add(e.Player);
        }

        return s;
    }


    /// <summary>
    /// Drains like ConsumePositiveActions but keeps order and repeats: events for A, B, A give the
    /// list [A, B, A].
    /// </summary>
    public static List<IPlayer> ConsumePositiveActionSequence(this PlayerActionConsumer c) {
        var l = new List<IPlayer>();
        foreach (var e in c.ConsumableActions) {
            if (e.State.IsPositive)
                l.Add(e.Player);
        }

        return l;
    }


    public static void ListenToAll(this PlayerActionConsumer c, IEnumerable<IPlayerActionDispatcherContainer> Dispatchers) {
        // Containers with a null Result are skipped; Result is read once for the filter and again
        // for the projection.
        foreach (var d in Dispatchers.Where(d => d.Result != null).Select(d => d.Result)) {
            d.AddPlayerActionConsumer(c);
        }
    }
}

[Serializable]
public class IPlayerActionDispatcherContainer : IUnifiedContainer<IPlayerActionDispatcher> {
}

public class PlayerActionDispatcherEvent : ActionDispatcherEvent {
    public readonly IPlayer Player;

    /// <summary>
    /// The player is the only new data; dispatcher, sender and state go to the base event.
    /// </summary>
    public PlayerActionDispatcherEvent(IPlayer player, IPlayerActionDispatcher dispatcher, UnityEngine.Object sender, ActionDispatcherState state) : base(dispatcher, sender, state) {
        Player = player;
    }
}
