/*
 * Immutable event payload holding the dispatcher that raised it, the Unity object that caused it,
 * and the state it carries.
 */
using UnityEngine;
using System;

public class ActionDispatcherEvent : EventArgs {
	/// <summary>
	/// ActionGate uses this as the key to find which source fired.
	/// </summary>
	public readonly IActionDispatcher Dispatcher;
	
	public readonly UnityEngine.Object Sender;
	
	public readonly ActionDispatcherState State;

	public ActionDispatcherEvent(IActionDispatcher dispatcher, UnityEngine.Object sender, ActionDispatcherState state) {
		this.Dispatcher = dispatcher;
		this.Sender = sender;
		this.State = state;
	}
}
