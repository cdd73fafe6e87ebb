/*
 * Implements IWakeSurrogate with no data: CanRetrieveValue is always false and both retrieval
 * methods throw KeyNotFoundException.
 */
using UnityEngine;

public class NullWakeSurrogate : IWakeSurrogate {
    public bool CanRetrieveValue(string key) {
        return false;
    }

    public T RetrieveValue<T>(string key) {
        throw new System.Collections.Generic.KeyNotFoundException();
    }

    public T[] RetrieveValues<T>(string key) {
        throw new System.Collections.Generic.KeyNotFoundException();
    }
}
