/*
 * Shorthand Dispatch overloads that build the event for the caller and fill in the source
 * dispatcher. Where no state is given, the event gets a positive state.
 */
using System;
using System.Runtime.CompilerServices;

public static class ActionDispatcherExtensions {
	/// <summary>
	/// The event names d itself as its Dispatcher, so consumers keyed by dispatcher see d as the
	/// source.
	/// </summary>
	public static void Dispatch(this IActionDispatcherWritable d, UnityEngine.Object sender) {
		ActionDispatcherState state = new ActionDispatcherState();
		state.IsPositive = true;
		d.Dispatch(new ActionDispatcherEvent(d, sender, state));
	}


	public static void Dispatch(this IActionDispatcherWritable d, UnityEngine.Object sender, ActionDispatcherState state) {
		d.Dispatch(new ActionDispatcherEvent(d, sender, state));
	}
	
	/// <summary>
	/// The logic object is not itself a dispatcher, so the caller supplies the dispatcher the event
	/// names as its source.
	/// </summary>
	public static void Dispatch(this ActionDispatcherLogic l, IActionDispatcher dispatcher, UnityEngine.Object sender) {
		ActionDispatcherState state = new ActionDispatcherState();
		state.IsPositive = true;
		l.Dispatch(new ActionDispatcherEvent(dispatcher, sender, state));
	}
}
