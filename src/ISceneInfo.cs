/// <summary>
/// Gives a scene's asset path and runtime path as strings.
/// </summary>
public interface ISceneInfo
{
	string AssetPath { get;}
	string RuntimePath { get; }
}
