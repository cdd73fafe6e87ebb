/*
 * Instantiates a prefab and parents the copy under the registered scene root that contains the
 * given object, so the copy goes away with that root. If no root contains the object, the copy
 * stays at the top level. A null prefab returns null.
 */
using UnityEngine;

public static class SceneGraphUtility
{
  public static GameObject InstantiatePrefabWithinSceneNode(this GameObject o, GameObject prefab)
  {
    return prefab == null ? null : InstantiatePrefabWithinSceneNode(o, prefab, prefab.transform.position, prefab.transform.rotation);
  }

  public static GameObject InstantiatePrefabWithinSceneNode(this GameObject o, GameObject prefab, Vector3 position, Quaternion rotation)
  {
    if (prefab != null)
    { 
      var instance = GameObject.Instantiate(prefab, position, rotation) as GameObject;
      var root = Singleton<GameController>.Instance.SceneGraphManager.GetRootTransform(o.transform);
      if (root != null)
      {
        instance.transform.parent = root;
      }
      return instance;
    }
    return null;
  }
}
