/*
 * Spawns a player for a menu scene dressed as a character class other than the current one. It
 * removes the current class from the full class list and takes the entry at UnusedClassIndex. It
 * then spawns the Player prefab through PlayerFactory, gives it a CharacterGameInterface with that
 * class, and places the class's photo booth art under each art root.
 */
using System.Linq;

public class MainMenuPlayerFactory : UnityEngine.MonoBehaviour, IPlayerFactory
{
	public PlayerBehaviour Player;
	public int UnusedClassIndex;
	public IPlayer Spawn( IPlayerSpawnInfo info )
	{
		return SpawnPlayer( info );
	}

	private IPlayer SpawnPlayer( IPlayerSpawnInfo info )
	{
		var mainClass = Singleton<GameController>.Instance.PlayerStateManager.CurrentClass;
		var UnusedClasses = GameVarDatabase.AllCharacterClasses()
			.Where( o => mainClass != null ? o.ID != mainClass.ID : true ).ToArray();
		
		// Returns null when no prefab is set or the index is past the end. For example, four
		// classes with one current leave indices 0 to 2 valid.
		if ( Player != null && UnusedClassIndex < UnusedClasses.Length )
		{
			var unusedClass = UnusedClasses[UnusedClassIndex];
			var playerSpawned = PlayerFactory.Spawn( Player, info );
			var ci = playerSpawned.gameObject.AddComponent<CharacterGameInterface>();
			ci.Class = unusedClass;
			foreach ( var artRoot in playerSpawned.gameObject.GetComponentsInChildren<PlayerArtRoot>() )
			{
				var photoBoothArt = unusedClass.TryInstantiatePhotoBoothArt( UnityEngine.Vector3.zero, UnityEngine.Quaternion.identity );
				// The art is hidden while it is reparented, and the false argument keeps its zero
				// local position and rotation under the art root.
				photoBoothArt.SetActive( false );
				photoBoothArt.transform.SetParent( artRoot.gameObject.transform, false );
				photoBoothArt.SetActive( true );
			}
			return playerSpawned;
		}
		return null;
	}
}
