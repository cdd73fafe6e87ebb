using UnityEngine;

/// <summary>
/// Sits on the HUD's root and hides the HUD while any of its handles lives.
/// </summary>
public class HudHandleManager : MonoBehaviour
{
	int NumHandles;

	public HudHandle CreateHandle()
	{
		NumHandles++;
		gameObject.SetActive(false);
		return new HudHandle(this);
	}

	public void ReleaseHandle()
	{
		NumHandles--;
		gameObject.SetActive(NumHandles == 0);
	}
}
