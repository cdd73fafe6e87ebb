using UnityEngine;

/// <summary>
/// Manages information about a specific character class.
/// </summary>
public class CharacterClassInfo {

	public readonly string ID;
	
	/// <summary>
	/// Initializes a new instance of the CharacterClassInfo class.
	/// </summary>
	/// <param name="id">The ID of the character class.</param>
	public CharacterClassInfo(string id) {
		ID =id;
	}
	
	/// <summary>
	/// Attempts to instantiate a PlayerBodyArt for this character class, that we can use for in game character replacement (post refactor)
	/// </summary>
	/// <returns>The instantiate, null if it couldn't find it in our resources.</returns>
	/// <param name="position">Position.</param>
	/// <param name="rotation">Rotation.</param>
	public GameObject TryInstantiatePlayerBodyArt(Vector3 position,Quaternion rotation){
		GameObject instance =null;
		// A missing asset for this ID leaves instance null, so nothing is spawned.
		GameObject body = Resources.Load<GameObject>("Characters/PlayerBodyArt/"+ID);
		if(body!=null&&body.gameObject!=null){
			instance = (GameObject)Object.Instantiate(body,position,body.transform.rotation);
			instance.transform.localScale = body.transform.localScale;
			// The given rotation is combined after the prefab's own rotation, in its local frame,
			// so identity keeps the prefab's authored facing.
			instance.transform.rotation *= rotation;			
		}
		return instance;
	}
	
	
	/// <summary>
	/// Attempts to instantiate PhotoBoothArt for this character class.
	/// </summary>
	/// <returns>The instantiate.</returns>
	/// <param name="position">Position.</param>
	/// <param name="rotation">Rotation.</param>
	public GameObject TryInstantiatePhotoBoothArt(Vector3 position,Quaternion rotation){
		GameObject instance =null;
		GameObject body = Resources.Load<GameObject>("Characters/PhotoBoothArt/"+ID);
		if(body!=null&&body.gameObject!=null){
			// Unlike the body art, the passed rotation replaces the prefab's rotation instead of
			// combining with it.
			instance = (GameObject)Object.Instantiate(body,position,rotation);			
		}
		return instance;
	}
	
}
