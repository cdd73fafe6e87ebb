using UnityEngine;

/// <summary>
/// An interface the game hands around in place of a component; it still knows its object.
/// </summary>
public interface GameInterface
{
	GameObject gameObject { get; }
	bool HasBeenDestroyed { get; }
}
