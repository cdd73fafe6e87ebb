/*
 * Serializable wrapper around one string key that Unity can store inside other serialized data.
 */
using UnityEngine;

[System.Serializable]
public class StringInfo {
    public string Key;
}
