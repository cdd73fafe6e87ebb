/// <summary>
/// Chooses whether scene loading completes immediately or waits for a trigger.
/// </summary>
public enum SceneGraphCompleteLoad {
	Asap,
	OnTrigger
}
