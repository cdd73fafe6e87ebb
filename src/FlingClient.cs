/*
 * Configuration component for a flingable object: it exposes a priority, the fling handler
 * resolved from its container, and an aim angle taken from a separate angle source.
 */
using UnityEngine;

[AddComponentMenu("Pinball/Fling Client")]
public class FlingClient : MonoBehaviour, IChargeAngleNegotiator, GameInterfaceSource<IAngle>
{
	public bool						IsCharging;
	[SerializeField]  [k2.IUnifiedContainer]
	private IFlingHandlerContainer	flingHandler;
	[k2.IUnifiedContainer][SerializeField]
	private IAngleSourceContainer	AngleSource;
	[SerializeField]
	private float					priority;
	public float					RetainVelocity;
	public bool						HidePlayer = true;

	public bool						DoFiredAnimation = true;

	public float Priority
	{
		get
		{
			return priority;
		}
	}

	public IAngle GameInterface
	{
		get
		{
			// Returns null when the angle source resolves to this same client, so the client never
			// answers as its own source.
			if(this == AngleSource.Result as FlingClient)
			{
				return null;
			}

			return AngleSource.GetGameInterface();
		}
	}

	public IFlingHandler FlingHandler
	{
		get
		{
			return flingHandler.Result;
		}
	}
}
