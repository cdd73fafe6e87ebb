/// <summary>
/// Receives a callback with the SceneNode that became active.
/// </summary>
public interface ISceneGraphTransitionDelegate
{
	void SceneNodeBecameActive(SceneNode node);
}
