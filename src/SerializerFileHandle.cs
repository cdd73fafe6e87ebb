/*
 * Maps guids to component handles for one scene path; creating a handle for an existing guid
 * replaces it, and lookups return null when the guid is missing.
 */
using UnityEngine;
using System.Collections.Generic;

public class SerializerFileHandle {
    private Dictionary<string, SerializerComponentHandle> ComponentHandles = new Dictionary<string, SerializerComponentHandle>();

    public SerializerComponentHandle CreateComponentHandle(string guid) {
        var handle = new SerializerComponentHandle(this, guid);
        ComponentHandles[guid] = handle;
        return handle;
    }

    public SerializerComponentHandle GetComponentHandle(string guid) {
        return ComponentHandles.ContainsKey(guid) ? ComponentHandles[guid] : null;
    }

    public void ClearComponentHandle(string guid) {
        // Removing an absent guid does nothing.
        ComponentHandles.Remove(guid);
    }

    public void Clear() {
        ComponentHandles.Clear();
    }
}
