/*
 * Draws the aim of a parameterized fling handler each LateUpdate. With no handler, an overridden
 * hide manager or no drag in progress, it hides the sprite, clears the line, sets the dragging
 * bool false and withdraws its flinging flag. Otherwise it shows the sprite, draws a two-point
 * line toward the drag point, drives the dragging state and bool, and records a facing angle.
 * FaceFling gets the last recorded facing every frame, so it keeps its pose after a drag ends.
 */
using UnityEngine;

[AddComponentMenu("Pinball/Energy Ball Fling Renderer")]
public class EnergyBallFlingRenderer : MonoBehaviour
{
	[k2.IUnifiedContainer]
	public IParameterizedFlingHandlerContainer	Handler;
	public BooleanHandleManager		HideManager;
	public GameObject				FaceFling;
	public AnimStateHandle			DraggingState;
	[LimitAnimParameter(LimitAnimParameterType.Bool)]
	public AnimParameterSelector	IsDragging;
	public SpriteRenderer			SpriteRenderer;
	public LineRenderer				LineRenderer;
	public bool						LineRendererUVRepeat;
	public Vector2					LineRendererUVScrollVelocity = new Vector2(0, 0);
	public float					LineRendererUVScaling = 1.0f;

	[SerializeField]
	BooleanDispatcher				IsFlingingOverride;

	/// <summary>
	/// The dispatcher is added on first access when none was serialized; this component passes
	/// itself when setting it on or off.
	/// </summary>
	public BooleanDispatcher IsFlinging
	{
		get
		{
			if(IsFlingingOverride == null)
			{
				IsFlingingOverride = gameObject.AddComponent<BooleanDispatcher>();
			}

			return IsFlingingOverride;
		}
	}

	/// <summary>
	/// The line starts this far from its own origin along the drag direction, and its end is capped
	/// at LengthLimit.
	/// </summary>
	float LineStartDist = 1.5f;
	float LengthLimit = 1000f;

	Vector3 FacingEulers = Vector3.zero;

	void Awake()
	{
		if(LineRenderer != null)
		{
			LineRenderer.SetVertexCount(0);
		}
	}

	void LateUpdate()
	{


		var handler = Handler.Result;

		if(	handler == null
		   ||
			(
				HideManager != null &&
				HideManager.IsOverriden
			)
		   ||
		   !handler.IsDragging
		   )
		{
			if(SpriteRenderer != null)
			{
				SpriteRenderer.enabled = false;
			}
			if(LineRenderer != null)
			{
				LineRenderer.SetVertexCount(0);
			}
			IsDragging.ApplyBool(false);
			IsFlinging.SetEnabled(this, false);
		}
		else
		{
			if(SpriteRenderer != null)
			{
				SpriteRenderer.enabled = true;
			}
			Vector3 dragPoint = handler.DraggedPosition;
			// The drag point is flattened onto this object's z, so the facing below is purely 2D.
			dragPoint.z = transform.position.z;
			
			if(LineRenderer != null)
			{
				var localClick = LineRenderer.transform.InverseTransformPoint(dragPoint);
				
				// A zero vector has no direction to normalize, so no line is drawn.
				if(localClick != Vector3.zero)
				{
					LineRenderer.SetVertexCount(2);
					LineRenderer.SetPosition(0, localClick.normalized * LineStartDist);
					
					var localClickLimit = localClick;
					// With the defaults, the cap is 1000: a drag point 1200 units away puts the
					// line's end 1000 units out in the same direction.
					var clampDist = Mathf.Max(LineStartDist, LengthLimit);
					Vector2 newClick;
					
					if(localClickLimit.magnitude < clampDist && localClickLimit.magnitude > -clampDist)
					{
						newClick = localClick;
					}
					else
					{
						newClick = localClickLimit.normalized * clampDist;
					}
					
					LineRenderer.SetPosition(1, newClick);

					var LineScaling = LineRenderer.transform.lossyScale;
					// The width is the length of the xy part of the world scale; for example, a
					// scale of (1,1) gives about 1.414.
					float Scale2D = Mathf.Sqrt(LineScaling.x * LineScaling.x + LineScaling.y * LineScaling.y);

					LineRenderer.SetWidth(Scale2D, Scale2D);

					// With repeat enabled, the texture tiles once every LineRendererUVScaling
					// units of line length, so a length of 6 with scaling 2 gives 3 repeats. The
					// offset scrolls by the velocity each second.
					LineRenderer.renderer.material.mainTextureScale = 
						new Vector2(LineRendererUVRepeat ? (newClick.magnitude / LineRendererUVScaling) : 1f, 1f);

					LineRenderer.renderer.material.mainTextureOffset += LineRendererUVScrollVelocity * Time.deltaTime;
				}
				else
				{
					LineRenderer.SetVertexCount(0);
				}
			}
			
			Vector3 p = transform.position;
			
			var facing = dragPoint - p;

			if(facing.magnitude > 0f)
			{
				// The vector is negated so the facing points away from the drag point; a drag
				// directly below the object gives 90 degrees.
				FacingEulers = new Vector3(0f, 0f, Mathf.Atan2(-facing.y, -facing.x) * Mathf.Rad2Deg);
			}

			if(DraggingState.IsInSelectedState)
			{
				// The charge amount is used as the playback time, so the state advances with the
				// charge.
				DraggingState.SetTimeInState(handler.DraggedChargeAmount);
			}

			IsDragging.ApplyBool(true);
			IsFlinging.SetEnabled(this, true);
		}

		if(FaceFling != null)
		{
			FaceFling.transform.rotation = Quaternion.Euler(FacingEulers);
		}
	}
}
