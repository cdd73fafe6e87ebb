/*
 * Stores save data in two dictionary levels: scene path to SerializerFileHandle, then guid to
 * SerializerComponentHandle. The handle that WriteInfo returns is the same object that
 * ReadSavedInfo later hands back, so the values written through it are the ones that get read.
 * Every method except WriteInfo treats a null FileHandles map as empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class Serializer {

    public ISleepSurrogate WriteInfo(string scenePath, string guid) {
        if(FileHandles == null) {
            FileHandles = new Dictionary<string, SerializerFileHandle>();
        }

        if(!FileHandles.ContainsKey(scenePath)) {
            FileHandles[scenePath] = new SerializerFileHandle();
        }

        // A new handle replaces any earlier one for this guid, discarding its values.
        return FileHandles[scenePath].CreateComponentHandle(guid);
    }

    public bool HasSavedInfo(string scenePath, string guid) {
        if (FileHandles != null) {
            if (FileHandles.ContainsKey(scenePath)) {
                if (FileHandles[scenePath].GetComponentHandle(guid) != null) {
                    return true;
                }
            }
        }
        return false;
    }

    public IWakeSurrogate ReadSavedInfo(string scenePath, string guid) {
        if (FileHandles != null) {
            if (FileHandles.ContainsKey(scenePath)) {
                if (FileHandles[scenePath].GetComponentHandle(guid) != null) {
                    return FileHandles[scenePath].GetComponentHandle(guid);
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Clears all Serialized data.
    /// </summary>
    public void Clear() {
        // Empties the map without recreating it, so later calls find it non-null.
        if (FileHandles != null) {
            FileHandles.Clear();
        }
    }


    /// <summary>
    /// Drops every guid saved under the scene path.
    /// </summary>
    public void ClearInfos(string scenePath) {
        if(FileHandles != null) {
            FileHandles.Remove(scenePath);
        }
    }

    public void ClearInfo(string scenePath, string guid) {
        if(FileHandles != null) {
            if(FileHandles.ContainsKey(scenePath)) {
                FileHandles[scenePath].ClearComponentHandle(guid);
            }
        }
    }
   
    private Dictionary<string, SerializerFileHandle> FileHandles;
}
