using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The player's progress, unlocks and recorded purchases, kept in memory. Each unlock is recorded
/// once; the unlock events fire only when something new is recorded.
/// </summary>
public class PlayerProfile : IPurchaseCache, IAdPlacementCache, IAdmobConfigurator
{
	public string ID { get; private set; }

	/// <summary>
	/// The number of the current session. Nothing keeps an earlier count, so every run is the
	/// first session.
	/// </summary>
	public int SessNum { get; private set; }

	public bool HasSeenIntro { get; private set; }

	public event Action<string> OnUnlockProgressMarkerWithId;

	public event Action<string> OnUnlockCostumeSetWithId;

	HashSet<string> Flags = new HashSet<string>();
	HashSet<string> Checkpoints = new HashSet<string>();
	string CurrentCheckpoint;
	HashSet<string> CostumeSets = new HashSet<string>();
	HashSet<string> SeenCostumePacks = new HashSet<string>();
	HashSet<string> SeenWorlds = new HashSet<string>();
	HashSet<string> CostumePackPurchases = new HashSet<string>();
	HashSet<string> WorldPurchases = new HashSet<string>();
	bool GoldenTicketPurchased;
	List<string> Costumes = new List<string>();
	string CurrentClass;
	HashSet<string> Skus = new HashSet<string>();

	public PlayerProfile(string id)
	{
		ID = id;
		SessNum = 1;
	}

	public void UnlockIntroCompletion()
	{
		HasSeenIntro = true;
	}

	public bool CheckFlag(string markerId)
	{
		return Flags.Contains(markerId);
	}

	public void UnlockProgressMarker(string markerId)
	{
		if (Flags.Add(markerId) && OnUnlockProgressMarkerWithId != null)
			OnUnlockProgressMarkerWithId(markerId);
	}

	public bool CheckCheckpoint(string checkpointId)
	{
		return Checkpoints.Contains(checkpointId);
	}

	/// <summary>
	/// The checkpoint unlocked here becomes the current one.
	/// </summary>
	public void UnlockCheckpoint(string checkpointId)
	{
		Checkpoints.Add(checkpointId);
		CurrentCheckpoint = checkpointId;
	}

	/// <summary>
	/// Unlocks every checkpoint in the database and leaves the current one as it was.
	/// </summary>
	public void UnlockAllCheckpoints()
	{
		foreach (var checkpoint in GameVarDatabase.AllCheckpoints())
			Checkpoints.Add(checkpoint.ID);
	}

	/// <summary>
	/// The checkpoint unlocked last; before any is unlocked, the database's default checkpoint.
	/// </summary>
	public LevelCheckPoint GetCheckpoint()
	{
		if (CurrentCheckpoint != null)
			return GameVarDatabase.CheckpointInfoForId(CurrentCheckpoint);
		return GameVarDatabase.AllCheckpoints().FirstOrDefault(o => o.defaultCheckpoint);
	}

	public bool CheckCostumeSet(string costumeSetId)
	{
		return CostumeSets.Contains(costumeSetId);
	}

	public void UnlockCostumeSet(string costumeSetId)
	{
		if (CostumeSets.Add(costumeSetId) && OnUnlockCostumeSetWithId != null)
			OnUnlockCostumeSetWithId(costumeSetId);
	}

	/// <summary>
	/// Records the pack as bought, whether it was paid for or given as a reward.
	/// </summary>
	public void UnlockCostumePack(string costumePackId)
	{
		CostumePackPurchases.Add(costumePackId);
	}

	public bool CheckCostumePackPurchaseRecorded(string costumePackId)
	{
		return CostumePackPurchases.Contains(costumePackId);
	}

	public void SeeCostumePack(string costumePackId)
	{
		SeenCostumePacks.Add(costumePackId);
	}

	public bool CheckSeenCostumePack(string costumePackId)
	{
		return SeenCostumePacks.Contains(costumePackId);
	}

	public bool CheckSeenWorld(string worldId)
	{
		return SeenWorlds.Contains(worldId);
	}

	public void UnlockWorld(string worldId)
	{
		WorldPurchases.Add(worldId);
	}

	/// <summary>
	/// The golden ticket is the ticket to every world, so it counts as a purchase of each.
	/// </summary>
	public bool CheckWorldPurchaseRecorded(string worldId)
	{
		return GoldenTicketPurchased || WorldPurchases.Contains(worldId);
	}

	public void UnlockGoldenTicket()
	{
		GoldenTicketPurchased = true;
	}

	public bool CheckGoldenTicketPurchaseRecorded()
	{
		return GoldenTicketPurchased;
	}

	/// <summary>
	/// The IDs of the equipped costumes.
	/// </summary>
	public IEnumerable<string> GetCostumes()
	{
		return Costumes;
	}

	/// <summary>
	/// The costume manager records here the IDs of the pieces it has equipped.
	/// </summary>
	public void SetCostumes(IEnumerable<string> costumeIds)
	{
		Costumes = costumeIds.ToList();
	}

	/// <summary>
	/// Null until a class is set.
	/// </summary>
	public string GetCurrentClass()
	{
		return CurrentClass;
	}

	public void SetCurrentClass(string classId)
	{
		CurrentClass = classId;
	}

	#region IPurchaseCache
	public void CacheSku(string sku)
	{
		Skus.Add(sku);
	}

	public bool IsCached(string sku)
	{
		return Skus.Contains(sku);
	}

	public IEnumerable<string> CachedSkus
	{
		get { return Skus; }
	}
	#endregion
}
