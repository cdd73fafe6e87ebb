/*
 * A generic list of consumers that hands each dispatched event to every live consumer.
 */
using System.Collections.Generic;
using UnityEngine;

public class DispatcherLogic<C,E> : IDispatcher<C>, IDispatcherWritable<E> where C : Object, IEventConsumer<E>
{
	List<C> Consumers = new List<C>();
	
	public void Clean()
	{
		Consumers.Clear();
	}
	
	public void AddActionConsumer(C c)
	{
		// Null and duplicate consumers are ignored; insertion at the front combined with the
		// backward loop in DoDispatch delivers events in registration order.
		if(c != null && !Consumers.Contains(c))
			Consumers.Insert(0, c);
	}
	public void RemoveActionConsumer(C c)
	{
		var idx = Consumers.IndexOf(c);
		if(idx >= 0) Consumers.RemoveAt(idx);
	}

	public void Dispatch(E e)
	{
		DoDispatch(e);
	}

	void DoDispatch(E e)
	{
		// Runs backward so RemoveAt keeps the remaining indexes valid; e.g. adding A then B gives
		// [B, A], so A is reached first at index 1.
		for(int i = Consumers.Count - 1; i >= 0; --i)
		{
			var c = Consumers[i];
			// Since C is a Unity Object, destroyed consumers compare equal to null and are pruned
			// here.
			if(c == null) Consumers.RemoveAt(i);
			else c.ReportAction(e);
		}
	}
}
