using UnityEngine;

/// <summary>
/// Holds its manager overridden while it exists and is enabled. When the manager selects it, the
/// action consumers added here are told.
/// </summary>
public class BooleanHandle : MonoBehaviour
{
	public float Priority;

	private ActionDispatcherLogic Logic = new ActionDispatcherLogic();

	public void AddActionConsumer(ActionConsumer c)
	{
		Logic.AddActionConsumer(c);
	}

	public void Select()
	{
		Logic.Dispatch(null, this);
	}

	/// <summary>
	/// Disabled at once, so the manager stops counting it before the deferred destroy; a repeated
	/// call does nothing.
	/// </summary>
	public void DestroyHandle()
	{
		if (this != null)
		{
			enabled = false;
			UnityEngine.Object.Destroy(this);
		}
	}
}
