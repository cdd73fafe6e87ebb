using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hands out position handles, kept on its own object; it is overridden while any of them lives
/// and is enabled, and the one with the highest priority gives the position.
/// </summary>
public class PositionHandleManager : MonoBehaviour
{
	private List<PositionHandle> Handles = new List<PositionHandle>();

	public PositionHandle CreateHandle()
	{
		Handles.RemoveAll(h => h == null);
		PositionHandle handle = gameObject.AddComponent<PositionHandle>();
		Handles.Add(handle);
		return handle;
	}

	public bool IsOverriden
	{
		get { return Handles.Exists(h => h != null && h.enabled); }
	}

	/// <summary>
	/// On a tie the older handle wins; with no handle it is this object's position.
	/// </summary>
	public Vector3 OverriddenPosition
	{
		get
		{
			PositionHandle selected = null;
			foreach (PositionHandle h in Handles)
			{
				if (h != null && h.enabled && (selected == null || h.Priority > selected.Priority))
					selected = h;
			}
			return selected != null ? selected.Position : transform.position;
		}
	}
}
