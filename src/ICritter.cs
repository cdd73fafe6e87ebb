public interface ICritter
{
	/// <summary>
	/// Lower-case name matches the gameObject property on Unity components, so a component can
	/// satisfy it directly.
	/// </summary>
	UnityEngine.GameObject gameObject {get;}
	
	event PlayerEvent OnPlayerFling;
	
	/// <summary>
	/// Each BooleanHandle holds its effect for as long as the caller keeps it, so keep the handle
	/// until the effect should end.
	/// </summary>
	BooleanHandle createHidePlayerHandle();
	
	BooleanHandle createDisablePlayerControlHandle();
	
	/// <summary>
	/// Unlike the other two handles, this one grants flinging rather than taking something away.
	/// </summary>
	BooleanHandle createCanFlingHandle();
	
	/// <summary>
	/// Creates a position lock handle which stops the player from moving.  You must provide an initial position to lock the player into.  Released using
	/// its Dispose or Release method.
	/// </summary>
	/// <param name="initialPosition">The Initial position.</param>
	PositionHandle createPositionLockHandle(UnityEngine.Vector2 initialPosition);
	
	/// <summary>
	/// Gets a value indicating whether this instance is dragging the fling.
	/// </summary>
	/// <value><c>true</c> if this instance is dragging; otherwise, <c>false</c>.</value>
	bool IsDragging {get;}
	
	/// <summary>
	/// Applies the impulse. It gets weird if you apply large amounts of impulse without resetting velocity.  Use knockbackvelocity
	/// </summary>
	/// <param name="Impulse">The impulse.</param>
	void ApplyImpulse(UnityEngine.Vector2 Impulse);
	
	/// <summary>
	/// Teleports the player out of this world into another location.
	/// </summary>
	/// <param name="location">New player position.</param>
	void TeleportTo(UnityEngine.Vector2 location);
	
	/// <summary>
	/// Bumps at position.  Useful for bumping off other objects.
	/// </summary>
	/// <param name="source">Source.</param>
	/// <param name="r">The bumper result.</param>
	void BumpAtPosition(PhysicsBumper source, BumperResult r);
	
	/// <summary>
	/// Scales the velocity.  Useful for slowing down by intervals.
	/// </summary>
	/// <param name="scale">Scale.</param>
	void ScaleVelocity(float scale);
}
