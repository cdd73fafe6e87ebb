/// <summary>
/// Keeps the HUD hidden until it is destroyed.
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
		Manager.ReleaseHandle();
	}
}
