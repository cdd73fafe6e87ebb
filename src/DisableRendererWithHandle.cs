using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Turns off this object's renderers, and its children's when Recursive, while Manager is
/// overridden; afterwards it turns back on only the ones it turned off.
/// </summary>
public class DisableRendererWithHandle : MonoBehaviour
{
	public bool Recursive { get; set; }

	public BooleanHandleManager Manager { get; set; }

	List<Renderer> disabled = new List<Renderer>();

	void LateUpdate()
	{
		if(Manager.IsOverriden)
		{
			foreach(Renderer r in Recursive ? GetComponentsInChildren<Renderer>() : GetComponents<Renderer>())
			{
				if(r.enabled)
				{
					r.enabled = false;
					disabled.Add(r);
				}
			}
		}
		else
		{
			foreach(Renderer r in disabled)
			{
				if(r != null)
				{
					r.enabled = true;
				}
			}
			disabled.Clear();
		}
	}
}
