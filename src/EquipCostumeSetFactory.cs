using UnityEngine;

/// <summary>
/// Equips every piece of the costume set on a player that enters this trigger. It does nothing
/// when Set is unassigned or has no pieces.
/// </summary>
public class EquipCostumeSetFactory : MonoBehaviour
{
	public CostumeSet Set;

	void OnTriggerEnter2D(Collider2D other)
	{
		IPlayer player = other.gameObject.GetGameInterface<IPlayer>();
		if (Set != null && player != null)
		{
			var pieces = GameVarDatabase.CostumeInfosForSetId(Set.ID);
			if (pieces != null)
			{
				foreach (CostumePieceInfo piece in pieces)
				{
					player.EquipCostumePiece(piece);
				}
			}
		}
	}
}
