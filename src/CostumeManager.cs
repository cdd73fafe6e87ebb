using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The main player's costume: at most one equipped piece per costume type. The profile keeps the
/// equipped pieces' IDs, so a new manager starts with what the profile reports.
/// </summary>
public class CostumeManager : MonoBehaviour, ICostumeSource
{
	Dictionary<CostumeType, CostumePieceInfo> pieces = new Dictionary<CostumeType, CostumePieceInfo>();

	void Awake()
	{
		foreach(string id in PlayerProfileManager.Instance.Current.GetCostumes())
		{
			CostumePieceInfo info = GameVarDatabase.CostumeInfoForId(id);
			if(info != null)
			{
				pieces[info.Type] = info;
			}
		}
	}

	/// <summary>
	/// Equips the piece in place of any piece of the same type.
	/// </summary>
	public void SendCostume(CostumePieceInfo info)
	{
		pieces[info.Type] = info;
		save();
	}

	public void UnequipCostume(CostumeType type)
	{
		pieces.Remove(type);
		save();
	}

	/// <summary>
	/// Null when no piece of the type is equipped.
	/// </summary>
	public CostumePieceInfo CostumePieceInfoForType(CostumeType type)
	{
		CostumePieceInfo info;
		pieces.TryGetValue(type, out info);
		return info;
	}

	public IEnumerable<CostumeType> AllOverriddenCostumeTypes
	{
		get { return pieces.Keys; }
	}

	public ICostumeSource GameInterface
	{
		get { return this; }
	}

	void save()
	{
		PlayerProfileManager.Instance.Current.SetCostumes(pieces.Values.Select(o => o.ID));
	}
}
