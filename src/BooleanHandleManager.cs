using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hands out boolean handles, kept on its own object; it is overridden while any of them lives and
/// is enabled.
/// </summary>
public class BooleanHandleManager : MonoBehaviour
{
	private List<BooleanHandle> Handles = new List<BooleanHandle>();

	public BooleanHandle CreateHandle()
	{
		Handles.RemoveAll(h => h == null);
		BooleanHandle handle = gameObject.AddComponent<BooleanHandle>();
		Handles.Add(handle);
		return handle;
	}

	public bool IsOverriden
	{
		get { return Handles.Exists(h => h != null && h.enabled); }
	}

	/// <summary>
	/// Tells the action consumers of the live, enabled handle with the highest priority; on a tie
	/// the older handle wins.
	/// </summary>
	public void SelectHandle()
	{
		BooleanHandle selected = null;
		foreach (BooleanHandle h in Handles)
		{
			if (h != null && h.enabled && (selected == null || h.Priority > selected.Priority))
				selected = h;
		}
		if (selected != null)
			selected.Select();
	}
}
