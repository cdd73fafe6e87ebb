/// <summary>
/// Reports through a read-only bool whether this is a release build.
/// </summary>
public interface IReleaseBuildService
{
	bool IsReleaseBuild { get; }
}
