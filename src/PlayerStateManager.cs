/*
 * Owns the spawn checkpoint, the current character class and the single main player. Spawn builds
 * a body from a Resources prefab through PlayerFactory, attaches the class and its art, and makes
 * the body the main player, destroying any earlier one. The class is read lazily from the player
 * profile, and each change is written back to it.
 */
using UnityEngine;

public class PlayerStateManager : MonoBehaviour, IPlayerFactory {
    LevelCheckPoint SpawnPoint;
    CostumeManager costumeManager;

    IPlayer mainPlayer;

    CharacterClassInfo currentClassInfo;

    [SerializeField]
    CharacterClass DefaultClass;

    public CostumeManager MainCostumeManager {
        get { return costumeManager; }
    }

    public IPlayer MainPlayer {
        get {
            // A destroyed player is dropped here, so TryDeclareMainPlayer and ShouldSpawn treat it
            // as absent instead of holding a stale reference.
            if(mainPlayer != null && mainPlayer.HasBeenDestroyed) {
                mainPlayer = null;
            }
            return mainPlayer; 
        }
    }

    public CharacterClassInfo CurrentClass {
        get {
            // Uses the profile's stored class id, else DefaultClass; assigning through the setter
            // also saves that id to the profile.
            if(currentClassInfo == null) {
                if(PlayerProfileManager.Instance.Current.GetCurrentClass() != null) {
                    CurrentClass = GameVarDatabase.CharacterClassForId(PlayerProfileManager.Instance.Current.GetCurrentClass());
                } else {
                    CurrentClass = GameVarDatabase.CharacterClassForId(DefaultClass.ID);
                }
            }
            return currentClassInfo;
        }
        private set {
            currentClassInfo = value;
            PlayerProfileManager.Instance.Current.SetCurrentClass(value.ID);
        }
    }

    public IPlayer Spawn(IPlayerSpawnInfo info) {
        IPlayer player = null;
        if(CurrentClass != null) {
            player = SpawnPlayerBody(CurrentClass, info);
            SetMainPlayer(player);
        }
        return player;
    }

    IPlayer SpawnPlayerBody(CharacterClassInfo classInfo, IPlayerSpawnInfo info)  {
        // The prefab is loaded on every spawn, and its IPlayer component is handed to
        // PlayerFactory as the template.
        GameObject prefab = (GameObject)Resources.Load("Prefabs/PlayerBody");
        IPlayer playerPrefab = (IPlayer)prefab.GetComponent(typeof(IPlayer));
        
        var body = PlayerFactory.Spawn(playerPrefab, info);
        CharacterGameInterface cgi = body.gameObject.AddComponent<CharacterGameInterface>();
        cgi.Class = classInfo;

        PlayerArtRoot[] artRoots = body.gameObject.GetComponentsInChildren<PlayerArtRoot>();
        // One art instance goes under each PlayerArtRoot. Parenting with worldPositionStays false
        // keeps the zero local position, so the art sits on the root, and it is enabled only after
        // parenting.
        foreach(PlayerArtRoot artRoot in artRoots) {
            var artGO = classInfo.TryInstantiatePlayerBodyArt(Vector3.zero, Quaternion.identity);
            artGO.SetActive(false);
            artGO.transform.SetParent(artRoot.gameObject.transform, false);
            artGO.SetActive(true);
        }

        return body;
    }

    public bool TryDeclareMainPlayer(IPlayer p) {
        if (MainPlayer == null) {
            SetMainPlayer(p);
            return true;
        }
        return false;
    }

    public void RespawnCharacterAsClass(CharacterClassInfo c, IPlayerSpawner spawner) {
        // Stores and saves the class before the spawner gets this factory, so a Spawn it makes
        // uses the new class.
        CurrentClass = c;
        spawner.SpawnPlayer(this);
    }

    void SetMainPlayer(IPlayer p) {
        // Replacing a live main player destroys the old one; passing the same player again only
        // reassigns it.
        if (MainPlayer != null  && MainPlayer!=p) {
            MainPlayer.DoDestroy();
        }
        mainPlayer = p;
    }

    public bool ShouldSpawn(LevelCheckPoint point) {
        if ((point == SpawnPoint) && (MainPlayer == null)) {
            return true;
        }
        return false;
    }

    public LevelCheckPoint GetSpawn()
    {
        return SpawnPoint;
    }

    public void SetSpawn(LevelCheckPoint point) {
        SpawnPoint = point;
    }

    void Awake() {
        costumeManager = gameObject.AddComponent<CostumeManager>();
    }

}
