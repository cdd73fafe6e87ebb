/*
 * Describes a costume piece by ID, type and optional set, and can spawn its prefab from Resources.
 */
using UnityEngine;

public class CostumePieceInfo {
    public readonly string ID;
    public readonly CostumeSetInfo SetInfo;
    public readonly CostumeType Type;

    public CostumePieceInfo(string id, CostumeType type, CostumeSetInfo setInfo = null) {
        ID = id;
        SetInfo = setInfo;
        Type = type;
    }

    /// <summary>
    /// Loads the prefab at CostumePieces/ plus ID and spawns it at the given position and rotation.
    /// It returns null when no prefab exists at that path, so callers must check the result.
    /// </summary>
    public GameObject TryInstantiateCostumePiece(Vector3 position, Quaternion rotation) {
        GameObject instance = null;
        
        GameObject resource = Resources.Load<GameObject>("CostumePieces/" + ID);
        if (resource != null) {
            instance = (GameObject)GameObject.Instantiate(resource, position, rotation);
        }

        return instance;
    }
}
