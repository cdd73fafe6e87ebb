using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// While any loading handle lives and is enabled, the event system's input modules are off, so no
/// touch or click reaches the UI, a dialog included; keys still work (TestForLoading releases its
/// handle with one). The handles are components on this object.
/// </summary>
public class LoadingInputManager : Singleton<LoadingInputManager>
{
	public BooleanHandle CreateLoadingHandle()
	{
		return gameObject.AddComponent<BooleanHandle>();
	}

	void Update()
	{
		bool loading = Array.Exists(GetComponents<BooleanHandle>(), h => h.enabled);
		if (EventSystem.current != null)
		{
			foreach (var module in EventSystem.current.GetComponents<BaseInputModule>())
			{
				module.enabled = !loading;
			}
		}
	}
}
