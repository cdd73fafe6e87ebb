using UnityEngine;

/// <summary>
/// Holds the costume set that the costume unlock object stands for.
/// </summary>
public class CostumeSetSource : MonoBehaviour
{
	public CostumeSet EquippedSet;
}
