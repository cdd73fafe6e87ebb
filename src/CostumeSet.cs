using UnityEngine;

/// <summary>
/// The ID is the asset name, cached in play; Pack may be null for a set of no pack.
/// </summary>
public class CostumeSet : ScriptableObject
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

	public CostumePack Pack;
	public float RequiredSpaceScale = 1f;
}
