/*
 * Overloads that build a PlayerActionDispatcherEvent for a target player and dispatch it. The
 * state is positive unless the caller supplies one.
 */
using UnityEngine;

public static class PlayerActionDispatcherExtensions {
    /// <summary>
    /// The writable dispatcher itself is recorded as the event's dispatcher.
    /// </summary>
    public static void Dispatch(this IPlayerActionDispatcherWritable d, IPlayer target, Object sender) {
        d.Dispatch(new PlayerActionDispatcherEvent(target, d, sender, new ActionDispatcherState { IsPositive = true }));
    }

    /// <summary>
    /// The logic has no dispatcher identity of its own, so the caller passes the dispatcher to
    /// record in the event.
    /// </summary>
    public static void Dispatch(this PlayerActionDispatcherLogic l, IPlayer target, IPlayerActionDispatcher dispatcher, Object sender) {
        l.Dispatch(new PlayerActionDispatcherEvent(target, dispatcher, sender, new ActionDispatcherState { IsPositive = true }));
    }

    public static void Dispatch(this IPlayerActionDispatcherWritable d, IPlayer target, Object sender, ActionDispatcherState state) {
        d.Dispatch(new PlayerActionDispatcherEvent(target, d, sender, state));
    }

}
