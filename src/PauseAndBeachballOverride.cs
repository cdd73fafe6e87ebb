using UnityEngine;

/// <summary>
/// While enabled it pauses the game and blocks input, as loading does (LoadAndPause).
/// </summary>
public class PauseAndBeachballOverride : MonoBehaviour
{
	private ILens Handles;

	void OnEnable()
	{
		Handles = new LoadAndPause().CreateHandles();
	}

	void OnDisable()
	{
		Handles.Finish();
	}
}
