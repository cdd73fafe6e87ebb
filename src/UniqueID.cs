/*
 * Exposes the ID string of an assigned GUIDScriptableObject, or null if none is assigned, and
 * hands the reference to cleanup on destroy.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UniqueID : MonoBehaviour
{
    [SerializeField]
    GUIDScriptableObject _GUID;

    public string GUID
    {
        get
        {
            if (_GUID == null) { return null; }
            return _GUID.ID;
        }
    }


    void OnDestroy()
    {
        // Skipped in edit mode; passing by ref lets CleanUp reassign the field.
        if (Application.isPlaying)
            Regenerator<UniqueID>.CleanUp<GUIDScriptableObject>(ref _GUID);
    }
}
