/*
 * Drives costume and character-class behaviour through a simulated scene. Test data is registered
 * as resources under fixed paths, objects are built asleep and woken once their fields are set,
 * and the engine is stepped before the profile, the main costume manager and the spawned objects
 * are checked. Profile and States read the current profile and the player state manager through
 * their singletons on each access. UnlockFactory builds the prefab shared by the costume-unlock
 * and gift-shop tests, and Class registers the body and photo-booth art that ClassOf and ArtOf
 * read back from spawned players.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Costumes and characters: equipping on the main player, costume sets and their unlock objects,
/// character classes and the costume selector's art.
/// </summary>
public class CostumeTests : SceneTest
{
    /// <summary>No test here may leave an exception thrown inside an engine message.</summary>
    public override void Dispose()
    {
        // Copied before base.Dispose and asserted after it, so teardown still runs when the check
        // fails and exceptions raised by teardown itself are not counted.
        var thrown = Engine.Exceptions.ToList();
        base.Dispose();
        Assert.Empty(thrown);
    }

    static PlayerProfile Profile { get { return PlayerProfileManager.Instance.Current; } }

    static PlayerStateManager States { get { return GameController.Instance.PlayerStateManager; } }

    /// <summary>A costume set under "Data/CostumeSet/id".</summary>
    static CostumeSet MakeSet(string id)
    {
        // Its name is the id that the tests pass to profile calls such as UnlockCostumeSet and
        // CheckCostumeSet.
        var set = ScriptableObject.CreateInstance<CostumeSet>();
        set.name = id;
        Resources.Register("Data/CostumeSet/" + id, set);
        return set;
    }

    /// <summary>A costume piece under "Data/CostumeInfos/id".</summary>
    static void Piece(string id, CostumeType type, CostumeSet set = null)
    {
        var info = ScriptableObject.CreateInstance<CostumeInfo>();
        info.name = id;
        info.Type = type;
        info.Set = set;
        Resources.Register("Data/CostumeInfos/" + id, info);
    }

    /// <summary>A character class under "Data/CharacterClasses/id" with blank body and photo-booth art.</summary>
    static void Class(string id)
    {
        var characterClass = ScriptableObject.CreateInstance<CharacterClass>();
        characterClass.name = id;
        Resources.Register("Data/CharacterClasses/" + id, characterClass);
        // The body prefab is what a spawned player shows and the photo-booth prefab is what the
        // main-menu player shows. They are named apart so that ArtOf can tell which one was
        // instantiated.
        Resources.RegisterPrefab("Characters/PlayerBodyArt/" + id, () => new GameObject(id + "Body"));
        Resources.RegisterPrefab("Characters/PhotoBoothArt/" + id, () => new GameObject(id + "Booth"));
    }

    static string ClassOf(IPlayer player)
    {
        return player.gameObject.GetComponent<CharacterGameInterface>().Class.ID;
    }

    static string ArtOf(IPlayer player)
    {
        // The first child of the player's art root is the instantiated art, so its name is the
        // registered prefab's name plus (Clone).
        return player.gameObject.GetComponentInChildren<PlayerArtRoot>().transform.GetChild(0).name;
    }

    /// <summary>An inactive object, to be woken once its fields are set, as a scene's are.</summary>
    static GameObject Asleep(string name, Vector3 position = default(Vector3))
    {
        var go = new GameObject(name);
        go.SetActive(false);
        go.transform.position = position;
        return go;
    }

    /// <summary>
    /// The costume-unlock prefab: a trigger that unlocks the set, its set dispatchers, the animator whose
    /// "Unlocked" state is the fresh-unlock animation, and a trigger child that equips the set.
    /// </summary>
    static UnlockCostumeSetFactory UnlockFactory(CostumeSet set, Vector3 position)
    {
        var prefab = Engine.CreateAsset(() =>
        {
            var root = Asleep("CostumeUnlock");
            root.AddComponent<CircleCollider2D>().isTrigger = true;
            root.AddComponent<CostumeSetSource>();
            root.AddComponent<CostumeSetAlreadyUnlockedDispatcher>();
            root.AddComponent<CostumeSetFreshlyUnlockedDispatcher>();
            root.AddComponent<EnterUnlockCostume>();
            var unlocked = root.AddComponent<InAnimationStateDispatcher>();
            unlocked.State.Parent = root.AddComponent<Animator>();
            unlocked.State.StateName = "Unlocked";
            var equip = new GameObject("Equip", typeof(EquipCostumeSetFactory));
            equip.AddComponent<CircleCollider2D>().isTrigger = true;
            equip.transform.SetParent(root.transform, false);
            return root;
        });
        // The factory is woken only after its prefab override and set are in place, so its
        // start-up sees both.
        var factory = Asleep("UnlockCostumeSetFactory", position).AddComponent<UnlockCostumeSetFactory>();
        factory.CostumeUnlockPrefabOverride = prefab;
        factory.Set = set;
        factory.gameObject.SetActive(true);
        return factory;
    }

    [Fact]
    public void MainPlayerEquipsAndUnequipsThroughTheCostumeManagerAndProfileWhileOtherPlayersRefuse()
    {
        var head = ScriptableObject.CreateInstance<CostumeType>();
        Piece("Helmet", head);
        var helmet = GameVarDatabase.CostumeInfoForId("Helmet");
        var main = MakePlayer(Vector2.zero);
        var other = MakePlayer(Vector2.right * 5f);

        Assert.True(main.EquipCostumePiece(helmet));
        Assert.Same(helmet, States.MainCostumeManager.CostumePieceInfoForType(head));
        Assert.Equal(new[] { "Helmet" }, Profile.GetCostumes());
        // The second player is refused both equip and unequip, so only the main player reaches the
        // costume manager and the profile.
        Assert.False(other.EquipCostumePiece(helmet));
        Assert.False(other.UnequipCostumePiece(head));

        Assert.True(main.UnequipCostumePiece(head));
        Assert.Null(States.MainCostumeManager.CostumePieceInfoForType(head));
        Assert.Empty(Profile.GetCostumes());
        // Unequipping a type with nothing on it returns false.
        Assert.False(main.UnequipCostumePiece(head));
    }

    [Fact]
    public void UnlockObjectGetsItsSetThenUnlocksAndEquipsItOnThePlayerThatEnters()
    {
        var space = MakeSet("Space");
        Piece("Helmet", ScriptableObject.CreateInstance<CostumeType>(), space);
        Piece("Boots", ScriptableObject.CreateInstance<CostumeType>(), space);
        var factory = UnlockFactory(space, new Vector3(10f, 0f, 0f));
        // Two frames let the factory instantiate its unlock object as its first child and hand the
        // set to the source and to the inactive equip child, which is found with includeInactive.
        Engine.Run(2, 0.02f);
        var unlock = factory.transform.GetChild(0).gameObject;
        var fresh = unlock.GetComponent<CostumeSetFreshlyUnlockedDispatcher>();
        Assert.Same(space, unlock.GetComponent<CostumeSetSource>().EquippedSet);
        Assert.Same(space, unlock.GetComponentInChildren<EquipCostumeSetFactory>(true).Set);
        Assert.False(fresh.IsEnabled);

        // The player spawns inside the unlock trigger at x 10. Entering records the set in the
        // profile, turns on the fresh-unlock dispatcher rather than the already-unlocked one, and
        // equips both pieces of the set.
        MakePlayer(new Vector2(10f, 0f));
        Engine.Run(2, 0.02f);

        Assert.True(Profile.CheckCostumeSet("Space"));
        Assert.True(fresh.IsEnabled);
        Assert.False(unlock.GetComponent<CostumeSetAlreadyUnlockedDispatcher>().IsEnabled);
        // Sorted so that only the ids are checked, not the order the profile returns them in.
        Assert.Equal(new[] { "Boots", "Helmet" }, Profile.GetCostumes().OrderBy(id => id));
    }

    [Fact]
    public void VisitGiftShopFactoryFacesItsPipeAndStartsItsUnlockAnimationWhenTheSetsFreshUnlockCompletes()
    {
        var costumes = UnlockFactory(MakeSet("Space"), Vector3.zero);
        var pipe = Engine.CreateAsset(() =>
        {
            var root = Asleep("CostumePipe");
            root.AddComponent<TeleporterSceneNodeFader>();
            root.AddComponent<VisitGiftShopController>().ShouldPlayUnlockAnimation = root.AddComponent<BooleanDispatcher>();
            return root;
        });
        var edge = ScriptableObject.CreateInstance<SceneEdge>();
        var shops = new[] { 0f, 180f }.Select(angle =>
        {
            var shop = Asleep("VisitGiftShopFactory").AddComponent<VisitGiftShopFactory>();
            // At 0 degrees the shop's y scale is expected to become -1, and at 180 degrees it is
            // expected to be 1.
            shop.transform.rotation = Quaternion.Euler(0f, 0f, angle);
            shop.PipePrefabOverride = pipe;
            shop.Edge = edge;
            // Only the first shop is tied to the costume unlock, so only its pipe's
            // unlock-animation dispatcher follows the set.
            shop.CostumeSetFactory = angle == 0f ? costumes : null;
            shop.gameObject.SetActive(true);
            return shop.transform;
        }).ToArray();
        Engine.Step(0.02f);

        Assert.Equal(new[] { -1f, 1f }, shops.Select(shop => shop.localScale.y));
        Assert.All(shops, shop => Assert.Same(edge, shop.GetChild(0).GetComponent<TeleporterSceneNodeFader>().TeleportEdge));
        var unlockAnimations = shops.Select(shop => shop.GetChild(0).GetComponent<BooleanDispatcher>()).ToArray();
        Assert.False(unlockAnimations[0].IsEnabled);

        // Putting the unlock animator in its Unlocked state is what the first shop's pipe watches
        // for. The next step turns its dispatcher on and leaves the other shop's dispatcher off.
        costumes.GetComponentInChildren<Animator>().Play("Unlocked");
        Engine.Step(0.02f);
        Assert.True(unlockAnimations[0].IsEnabled);
        Assert.False(unlockAnimations[1].IsEnabled);
    }

    [Fact]
    public void SetDispatchersFollowTheProfileFromLoadAndAfterAnUnlock()
    {
        MakeSet("Old");
        var fresh = MakeSet("New");
        // Old is recorded before any dispatcher wakes, so the dispatchers read it as already
        // unlocked when they start.
        Profile.UnlockCostumeSet("Old");
        var dispatchers = new[] { "Old", "New" }.Select(id =>
        {
            var go = Asleep(id);
            var set = Resources.Load<CostumeSet>("Data/CostumeSet/" + id);
            go.AddComponent<CostumeSetAlreadyUnlockedDispatcher>().Set = set;
            go.AddComponent<CostumeSetFreshlyUnlockedDispatcher>().Set = set;
            go.AddComponent<CostumeSetIsUnlockedDispatcher>().Set = set;
            go.SetActive(true);
            return go.GetComponents<IBooleanDispatcher>();
        }).ToArray();
        // The button's click unlocks New in the profile during play.
        var button = Make<UNlockCostumeTest>();
        button.set = fresh;
        Engine.Run(2, 0.02f);
        // For each object, in the order they were added: already unlocked, freshly unlocked, is
        // unlocked. Old reads true, false, true, and New reads all false until its unlock, then
        // false, true, true.
        Assert.Equal(new[] { true, false, true, false, false, false }, dispatchers.SelectMany(d => d).Select(d => d.IsEnabled));

        button.OnClick();
        Engine.Run(2, 0.02f);
        Assert.True(Profile.CheckCostumeSet("New"));
        Assert.Equal(new[] { true, false, true, false, true, true }, dispatchers.SelectMany(d => d).Select(d => d.IsEnabled));
    }

    [Fact]
    public void RespawnCharacterAsClassReplacesTheMainPlayerWithABodyOfTheNewClass()
    {
        Class("Bolt");
        Class("Nova");
        Profile.SetCurrentClass("Bolt");
        var spawner = Make<Cannon>("Spawner");
        spawner.transform.position = new Vector3(3f, 2f, 0f);

        var first = spawner.SpawnPlayer(States);
        Assert.Equal("Bolt", ClassOf(first));
        Assert.Equal("BoltBody(Clone)", ArtOf(first));

        // The replacement is at the spawner's (3, 2) at once, while the old player's object is
        // gone only after the next step. The profile's current class becomes Nova.
        States.RespawnCharacterAsClass(GameVarDatabase.CharacterClassForId("Nova"), spawner);
        var second = States.MainPlayer;
        Assert.Equal(new Vector3(3f, 2f, 0f), second.gameObject.transform.position);
        Engine.Step(0.02f);
        Assert.False(first.gameObject);
        Assert.Equal("Nova", ClassOf(second));
        Assert.Equal("NovaBody(Clone)", ArtOf(second));
        Assert.Equal("Nova", Profile.GetCurrentClass());
    }

    [Fact]
    public void MainMenuPlayerFactoryDressesItsPlayerAsAClassOtherThanTheCurrentOne()
    {
        Class("Bolt");
        Class("Nova");
        Class("Zed");
        Profile.SetCurrentClass("Nova");
        var factory = Make<MainMenuPlayerFactory>();
        factory.Player = ((GameObject)Resources.Load("Prefabs/PlayerBody")).GetComponent<PlayerBehaviour>();
        // The classes other than the current Nova are Bolt and Zed, so index 1 picks Zed and
        // dresses it in Zed's photo-booth art. Index 2 is past the end, and Spawn returns null.
        factory.UnusedClassIndex = 1;

        var menuPlayer = factory.Spawn(new IPlayerSpawnInfo(Vector3.up));
        Assert.Equal("Zed", ClassOf(menuPlayer));
        Assert.Equal("ZedBooth(Clone)", ArtOf(menuPlayer));
        Assert.Equal(Vector3.up, menuPlayer.gameObject.transform.position);

        factory.UnusedClassIndex = 2;
        Assert.Null(factory.Spawn(new IPlayerSpawnInfo(Vector3.up)));
    }

    [Fact]
    public void CostumeFactorySceneBuilderLaysOutTheKeptPiecesOfItsTypeInColumns()
    {
        var hat = ScriptableObject.CreateInstance<CostumeType>();
        // Five hats and one shoe are registered. With the builder limited to hats and a start of
        // 0.1, Hat0 is left out and Hat1 to Hat4 are laid out in columns of three rows at y 0, 2
        // and 4. The fourth hat starts a new column at x 12.
        for (int i = 0; i < 5; i++) Piece("Hat" + i, hat);
        Piece("Shoe", ScriptableObject.CreateInstance<CostumeType>());
        var builder = Asleep("Builder").AddComponent<CostumeFactorySceneBuilder>();
        builder.CharacterLineObj = Engine.CreateAsset(() => new GameObject("Line", typeof(CostumeInfoSource)));
        builder.ofType = hat;
        builder.startPercent = 0.1f;
        builder.gameObject.SetActive(true);
        Engine.Step(0.02f);

        var laid = Object.FindObjectsOfType<CostumeInfoSource>().OrderBy(o => o.PieceInfo.ID)
            .Select(o => o.PieceInfo.ID + " " + o.transform.position.x + "," + o.transform.position.y);
        Assert.Equal(new[] { "Hat1 0,0", "Hat2 0,2", "Hat3 0,4", "Hat4 12,0" }, laid);
    }

    [Fact]
    public void CostumeSelectorArtFollowsTheNearestPlayerWithinItsRadiusAndTheCannons()
    {
        var root = Asleep("Selector");
        var collider = root.AddComponent<CircleCollider2D>();
        collider.isTrigger = true;
        // The player is held 1 unit from the centre of this radius-2 circle, which brings the Near
        // state to 0.5 over 30 frames. Speed 0 means only the selector moves that state's time.
        collider.radius = 2f;
        var selector = root.AddComponent<RendererCostumeSelector>();
        selector.ProximityCollider = collider;
        selector.ProximityConfig = new CameraConfigDimension(0.01f, 1000f);
        selector.ProximityState.Parent = root.AddComponent<Animator>();
        selector.ProximityState.Parent.speed = 0f;
        selector.ProximityState.StateName = "Near";
        var cannonsOut = Make<BooleanDispatcher>();
        ((IBooleanDispatcherContainer)Get(selector, "CannonsArtOut")).Result = cannonsOut;
        var cannonArt = Make<RendererCostumeCannon>("CannonArt", root.transform);
        cannonArt.IsActive.Parent = cannonArt.gameObject.AddComponent<Animator>();
        cannonArt.IsActive.Name = "Active";
        root.SetActive(true);
        MakePlayer(new Vector2(1f, 0f)).rigidbody2D.gravityScale = 0f;

        Engine.Run(30, 0.02f);
        Assert.Equal(0.5f, selector.ProximityState.Parent.GetCurrentAnimatorStateInfo(0).normalizedTime, 2);
        Assert.False(cannonArt.IsActive.Parent.GetBool("Active"));

        // Once the cannons-out dispatcher is on, the Near state moves to its end and the cannon
        // art's Active flag is set.
        cannonsOut.SetEnabled(cannonsOut, true);
        Engine.Run(30, 0.02f);
        Assert.Equal(1f, selector.ProximityState.Parent.GetCurrentAnimatorStateInfo(0).normalizedTime, 2);
        Assert.True(cannonArt.IsActive.Parent.GetBool("Active"));
    }
}
