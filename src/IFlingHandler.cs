/// <summary>
/// Fling handler.
/// </summary>
public interface IFlingHandler
{
	/// <summary>
	/// This action will be triggered when the player releases the fling.  Use it to imbue the player with properties.  
	/// </summary>
	event FlingEventHandler OnFling;
	
	/// <summary>
	/// Determines if the fling handler is actively being dragged outward.
	/// </summary>
	/// <value><c>true</c> if this instance is dragging; otherwise, <c>false</c>.</value>
	bool IsDragging {get;}
	
	/// <summary>
	/// If IsDragging is true, will return a 0-1 value describing how far the player has dragged.  Otherwise will be 0.
	/// </summary>
	/// <value>The drage charge amount.</value>
	float DraggedChargeAmount {get;}
	
	/// <summary>
	/// If IsDragging is true, will return a vector describing the direction the player has dragged.  Otherwise will be Vector2.zero.
	/// </summary>
	/// <value>The dragged position.</value>
	UnityEngine.Vector2 DraggedPosition {get;}
	
	/// <summary>
	/// Denotes whether or not the fling handler will allow dragging.
	/// </summary>
	/// <value><c>true</c> if can drag; otherwise, <c>false</c>.</value>
	bool CanDrag{ get; set;}
	
	/// <summary>
	/// Cancels a drag with no release. Useful for cancelling without firing the fling event.
	/// </summary>
	void CancelDrag();
}
