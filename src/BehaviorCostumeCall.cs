using UnityEngine;

/// <summary>
/// Equips the given costume piece on a player that enters this trigger.
/// </summary>
public class BehaviorCostumeCall : MonoBehaviour
{
	public CostumePieceInfo GivenCostume;

	void OnTriggerEnter2D(Collider2D other)
	{
		IPlayer player = other.gameObject.GetGameInterface<IPlayer>();
		if (player != null)
		{
			player.EquipCostumePiece(GivenCostume);
		}
	}
}
