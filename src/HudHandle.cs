/// <summary>
/// Keeps the HUD hidden until it is destroyed; a repeated destroy does nothing.
/// </summary>
public class HudHandle
{
	HudHandleManager Manager;

	public HudHandle(HudHandleManager manager)
	{
		Manager = manager;
	}

	public void DestroyHandle()
	{
		if (Manager != null)
			Manager.ReleaseHandle();
		Manager = null;
	}
}
