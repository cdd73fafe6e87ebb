/*
 * Asset type with no members of its own, so instances differ only by identity and name.
 */
using UnityEngine;

public class CostumeType : ScriptableObject
{
    
}
