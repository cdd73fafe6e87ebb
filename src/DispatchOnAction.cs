/*
 * Exposes an ActionDispatcher, adding one on first access if none was assigned, and click()
 * dispatches through it with this component as the source.
 */
using UnityEngine;

public class DispatchOnAction : MonoBehaviour
{
	[SerializeField]
	private ActionDispatcher			OnClickDispatcher;

	public ActionDispatcher Dispatch
	{
		get
		{
			if(OnClickDispatcher == null)
			{
				OnClickDispatcher = gameObject.AddComponent<ActionDispatcher>();
			}

			return OnClickDispatcher;
		}
	}

	public void click()
	{
		this.Dispatch.Dispatch(this);
	}
}
