/*
 * Tells whether a transform's nearest SceneGraphHierarchy belongs to the manager's active node; it
 * returns false when there is no game controller, hierarchy or node.
 */
using UnityEngine;

public static class SceneGraphManagerExtensions
{
  public static bool IsInCurrentSceneNode(this Transform o)
  {
    var gameController = Singleton<GameController>.PreexistingInstance;
    if (gameController == null)
    {
      return false;
    }
    var hierarchy = o.GetComponentInParent<SceneGraphHierarchy>();
    if (hierarchy == null || hierarchy.SceneNode == null)
    {
      return false;
    }
    return hierarchy.SceneNode == gameController.SceneGraphManager.GetCurrentNode;
  }
}
