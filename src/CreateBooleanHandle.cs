/*
 * Holds one handle from a BooleanHandleManager while enabled: it is created in OnEnable and
 * destroyed in OnDisable.
 */
using UnityEngine;

public class CreateBooleanHandle : MonoBehaviour
{
	[SerializeField]
	private BooleanHandleManager HandleManager;

	private BooleanHandle Handle;

	void OnEnable()
	{
		if(HandleManager != null)
		{
			Handle = HandleManager.CreateHandle();
		}
	}
	void OnDisable()
	{
		if(HandleManager != null && Handle != null)
		{
			Handle.DestroyHandle();
			// Clearing the reference stops a repeated disable from destroying the same handle
			// twice.
			Handle = null;
		}
	}
}
