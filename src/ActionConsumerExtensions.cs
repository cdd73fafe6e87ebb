/*
 * Extensions that drain an ActionConsumer's queue and subscribe it to every dispatcher in a list
 * of containers.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public static class ActionConsumerExtensions {
    #region METHODS
	/// <summary>
	/// Drains the whole queue and counts only the positive events; negative events are discarded as
	/// well. Example: positive, negative, positive returns 2 and leaves the queue empty.
	/// </summary>
	public static int ConsumePositiveActions (this ActionConsumer c) {
		int count = 0;
		foreach (ActionDispatcherEvent e in c.ConsumableActions) {
			if (e.State.IsPositive) {
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// Count() walks ConsumableActions to the end, so this empties the queue and returns how many
	/// events it removed.
	/// </summary>
	public static int ConsumeActions(this ActionConsumer c) {
		return c.ConsumableActions.Count<ActionDispatcherEvent>();
	}
    
	public static void ListenToAll(this ActionConsumer c, IEnumerable<IActionDispatcherContainer> Dispatchers) {
		// Containers whose Result is null are skipped.
		IEnumerable<IActionDispatcherContainer> EnabledDispatchers = from d in Dispatchers where d.Result != null select d;
		IEnumerable<IActionDispatcher> Results = from d in EnabledDispatchers select d.Result;
		foreach (IActionDispatcher dispatcher in Results) {
			dispatcher.AddActionConsumer(c);
		}
	}
    #endregion
}
