using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A ScrollRect that knows whether the user is dragging it, from the start of a drag to its end.
/// </summary>
public class MapScrollRect : ScrollRect
{
	public bool Dragging { get; private set; }

	public override void OnBeginDrag(PointerEventData eventData)
	{
		base.OnBeginDrag(eventData);
		Dragging = true;
	}

	public override void OnEndDrag(PointerEventData eventData)
	{
		base.OnEndDrag(eventData);
		Dragging = false;
	}
}
