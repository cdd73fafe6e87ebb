/*
 * Adds a lookup to IWakeSurrogate that returns a caller-supplied default when the key is absent.
 */
using UnityEngine;

public static class ISleepSurrogateExtensions {
    public static T TryRetrieveValue<T>(this IWakeSurrogate s, string key, T defaultValue) {
        if(s.CanRetrieveValue(key)) {
            return s.RetrieveValue<T>(key);
        } else {
            return defaultValue;
        }
    }
}
