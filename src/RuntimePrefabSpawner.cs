/*
 * Instantiates a prefab at a spawner's world position, with a choice of parent and of which
 * rotation and scale to carry over. Spawn returns null and creates nothing when ToSpawn is unset.
 */
using System;
using UnityEngine;

public enum RuntimePrefabSpawnerPlacement {
    AsChild,
    AsSibling,
    WithinRootSceneNode,
    AtTopLevel
}

[Serializable]
public class RuntimePrefabSpawner
{
    public GameObject ToSpawn;
    public RuntimePrefabSpawnerPlacement Placement = RuntimePrefabSpawnerPlacement.WithinRootSceneNode;
    public bool UseSpawnedRotation = false;
    public bool UseSpawnedScale = false;
    public bool UseSpawnerRotation = false;

    public GameObject Spawn(GameObject spawner)
    {
        GameObject result = null;

        if (ToSpawn != null) {
            // Rotation is built by multiplying in the prefab's local rotation, then the spawner's
            // world rotation; with neither flag set it stays identity.
            Quaternion spawnedRotation = Quaternion.identity;
            if (UseSpawnedRotation) {
                spawnedRotation *= ToSpawn.transform.localRotation;
            }
            if (UseSpawnerRotation) {
                spawnedRotation *= spawner.transform.rotation;
            }
            result = (GameObject)GameObject.Instantiate(ToSpawn, spawner.transform.position, spawnedRotation);

            // Assigning transform.parent keeps the world pose, so the new object stays where it
            // was spawned; AtTopLevel leaves it at the scene root.
            switch (Placement) {
                case RuntimePrefabSpawnerPlacement.AsChild:
                    result.transform.parent = spawner.transform;
                    break;

                case RuntimePrefabSpawnerPlacement.AsSibling:
                    result.transform.parent = spawner.transform.parent;
                    break;

                case RuntimePrefabSpawnerPlacement.AtTopLevel:
                    // No Op
                    break;

                case RuntimePrefabSpawnerPlacement.WithinRootSceneNode:
                    result.transform.parent = Singleton<GameController>.Instance.SceneGraphManager.GetRootTransform(spawner.transform);
                    break;
            }

            // Applied after parenting, so the prefab's local scale is used under the new parent
            // instead of the one adjusted during reparenting.
            if (UseSpawnedScale) {
                result.transform.localScale = ToSpawn.transform.localScale;
            }
        }

        return result;
    }
}
