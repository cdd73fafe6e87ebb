/// <summary>
/// Decides for each GameObject whether it passes, returning true when permitted.
/// </summary>
public interface IPermissionFilter : GameInterfaceSource<IPermissionFilter>
{
	bool FilterPermits(UnityEngine.GameObject o);
}
