using UnityEngine;

/// <summary>
/// Reports a touch, or a left mouse press when no finger touches the screen, that begins over one
/// of this object's 2D colliders, and follows that one touch until it ends.
/// </summary>
public class TouchDispatcher : MonoBehaviour
{
	const int MouseId = -1;

	int?	touchId;

	public event System.Action<TouchDispatcher> TouchDown;
	public event System.Action<TouchDispatcher> TouchReleased;
	public event System.Action<TouchDispatcher> TouchCanceled;

	public bool IsTouching
	{
		get { return touchId != null; }
	}

	/// <summary>
	/// Screen position of the followed touch, kept after it ends.
	/// </summary>
	public Vector2 LatestTouchPos { get; private set; }

	void Update()
	{
		for(int i = 0; i < Input.touchCount; i++)
		{
			Touch touch = Input.GetTouch(i);

			if(touchId == touch.fingerId)
			{
				LatestTouchPos = touch.position;

				if(touch.phase == TouchPhase.Ended)
				{
					end(TouchReleased);
				}
				else if(touch.phase == TouchPhase.Canceled)
				{
					end(TouchCanceled);
				}
			}
			else if(touchId == null && touch.phase == TouchPhase.Began && isOver(touch.position))
			{
				begin(touch.fingerId, touch.position);
			}
		}

		if(Input.touchCount == 0)
		{
			if(touchId == null && Input.GetMouseButtonDown(0) && isOver(Input.mousePosition))
			{
				begin(MouseId, Input.mousePosition);
			}
			else if(touchId == MouseId)
			{
				LatestTouchPos = Input.mousePosition;

				if(!Input.GetMouseButton(0))
				{
					end(TouchReleased);
				}
			}
		}
	}

	void begin(int id, Vector2 position)
	{
		touchId = id;
		LatestTouchPos = position;

		if(TouchDown != null)
		{
			TouchDown(this);
		}
	}

	void end(System.Action<TouchDispatcher> handler)
	{
		touchId = null;

		if(handler != null)
		{
			handler(this);
		}
	}

	/// <summary>
	/// Takes the screen point to the world at this object's depth before the collider test.
	/// </summary>
	bool isOver(Vector2 screenPos)
	{
		Camera cam = Camera.main;
		float depth = cam.WorldToScreenPoint(transform.position).z;
		Vector2 point = cam.ScreenToWorldPoint(new Vector3(screenPos.x, screenPos.y, depth));

		foreach(Collider2D col in GetComponents<Collider2D>())
		{
			if(col.OverlapPoint(point))
			{
				return true;
			}
		}

		return false;
	}
}
