using UnityEngine;

/// <summary>
/// A playlist asset; playlist overrides and world zones pick the music by reference to it.
/// </summary>
public class SoundtrackObject : ScriptableObject
{

}
