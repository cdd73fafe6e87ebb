/// <summary>
/// The frame rate the game asks the engine for.
/// </summary>
public class TargetFramerateService
{
	public int TargetFramerate { get; private set; }

	public TargetFramerateService(int targetFramerate)
	{
		TargetFramerate = targetFramerate;
	}
}
