using UnityEngine;

/// <summary>
/// One costume piece; the ID is the asset name, cached in play.
/// </summary>
public class CostumeInfo : ScriptableObject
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

	public CostumeType Type;
	public CostumeSet Set;
}
