using UnityEngine;

/// <summary>
/// Unlocks the costume set in the profile when a player enters this trigger. It does nothing when
/// set is unassigned.
/// </summary>
public class EnterUnlockCostume : MonoBehaviour
{
	public CostumeSet set;

	void OnTriggerEnter2D(Collider2D other)
	{
		if (set != null && other.gameObject.GetGameInterface<IPlayer>() != null)
		{
			PlayerProfileManager.Instance.Current.UnlockCostumeSet(set.ID);
		}
	}
}
