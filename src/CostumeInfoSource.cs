using UnityEngine;

/// <summary>
/// Holds the costume piece that its object stands for.
/// </summary>
public class CostumeInfoSource : MonoBehaviour
{
	public CostumePieceInfo PieceInfo;
}
