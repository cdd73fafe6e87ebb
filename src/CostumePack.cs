using UnityEngine;

/// <summary>
/// The ID is the asset name, cached in play; ParentWorld may be null for a pack of no world.
/// </summary>
public class CostumePack : ScriptableObject
{
	private string id;
	public string ID
	{
		get
		{
			if (!Application.isPlaying) 
				return name;
			if (id == null || id.Length == 0)
				id = name;
			return id;
		}
	}

	public CostumePackPurchaseMode PurchaseMode;
	public WorldZone ParentWorld;
	public float RequiredSpaceScale = 1f;
}
