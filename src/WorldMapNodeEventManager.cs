/*
 * Keeps at most one map node selected across the registered node controllers. Nodes report taps
 * and untaps through their events, and the LastTapped setter destroys the previous node's
 * selection handle before requesting one from the new node. Dragging the scroll view clears the
 * selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class WorldMapNodeEventManager : MonoBehaviour
{
	[Serializable] public class MapDraggedEvent : UnityEvent<WorldMapNodeController>{}
	public MapScrollRect ScrollRect;

	List<WorldMapNodeController> Nodes = new List<WorldMapNodeController>();

	private WorldMapNodeController lastTapped;
	/// <summary>
	/// Assigning the current node does nothing. Any change destroys the old handle first, so at
	/// most one handle is held.
	/// </summary>
	private WorldMapNodeController LastTapped
	{
		get { return lastTapped; }
		set
		{
			if (value != lastTapped)
			{
				if (SelectionHandle != null)
				{
					SelectionHandle.DestroyHandle();
					SelectionHandle = null;
				}

				lastTapped = value;
				if (lastTapped != null)
				{
					SelectionHandle = lastTapped.RequestSelectionHandle();
				}
			}
		}
	}
	private BooleanHandle SelectionHandle;

	private void OnEnable()
	{
		if (ScrollRect != null)
		{
			ScrollRect.onValueChanged.AddListener(OnDragged);
		}
	}

	private void OnDisable()
	{
		if (ScrollRect != null)
		{
			ScrollRect.onValueChanged.RemoveListener(OnDragged);
		}
	}

	public void RegisterNode(WorldMapNodeController node)
	{
		// A duplicate registration is ignored, so Tap and Untap are never added twice for one
		// node.
		if (!Nodes.Contains(node))
		{
			Nodes.Add(node);
			node.OnTapSelection.AddListener(Tap);
			node.OnUntapSelection.AddListener(Untap);
		}
	}

	public void DeregisterNode(WorldMapNodeController node)
	{
		var index = Nodes.IndexOf(node);
		if (index >= 0)
		{
			Nodes.RemoveAt(index);
			node.OnTapSelection.RemoveListener(Tap);
			node.OnUntapSelection.RemoveListener(Untap);
		}
	}

	private void Tap(WorldMapNodeController controller)
	{
		if (controller != LastTapped)
		{
			LastTapped = controller;
		}
	}

	private void Untap(WorldMapNodeController controller)
	{
		// An untap from a node that isn't the selected one leaves the selection alone.
		if (controller == LastTapped)
		{
			LastTapped = null;
		}
	}

	private void OnDragged(Vector2 pos)
	{
		// Only a value change while Dragging is true clears the selection.
		if (ScrollRect.Dragging)
		{
			LastTapped = null;
		}
	}
}
