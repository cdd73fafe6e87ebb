/*
 * Tests of scene-graph streaming, the interim scene that starts play at the saved checkpoint,
 * player spawning, checkpoints, progress markers and the build's scene list. Each test builds
 * scene nodes, edges and game data with the static helpers below, then runs 0.02-second engine
 * frames and checks which nodes have scene roots. The helpers reach the current GameController's
 * SceneGraphManager through Manager. Assets must be registered with Data before the game first
 * reads them, and Stream is the usual way to make a node current and wait until its load has
 * settled.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Scene streaming, the start at the saved checkpoint, checkpoints, progress markers and the build's scene list.
/// </summary>
public class StreamingTests : SceneTest
{
    /// <summary>
    /// Records every node the manager reports as active, in order, so a test can compare the whole
    /// sequence of transitions.
    /// </summary>
    class Transitions : ISceneGraphTransitionDelegate
    {
        public List<SceneNode> Heard = new List<SceneNode>();
        public void SceneNodeBecameActive(SceneNode node) { Heard.Add(node); }
    }

    /// <summary>No test here leaves an exception thrown inside an engine message.</summary>
    public override void Dispose()
    {
        // xUnit calls Dispose after each test, so an exception the engine caught inside a message
        // fails the test that caused it.
        Assert.Empty(Engine.Exceptions);
        base.Dispose();
    }

    /// <summary>A component with a field set before it wakes, as a scene builds it.</summary>
    static T Wired<T>(string field, object value, Transform parent = null) where T : MonoBehaviour
    {
        var go = new GameObject(typeof(T).Name);
        // The object stays inactive while the component is added, so Awake and OnEnable cannot run
        // before Set has written the field; activating afterwards wakes it with the value already
        // in place.
        go.SetActive(false);
        // Passing false for worldPositionStays keeps the local transform as it is, and a null
        // parent leaves the object at the scene root.
        go.transform.SetParent(parent, false);
        var component = go.AddComponent<T>();
        Set(component, field, value);
        go.SetActive(true);
        return component;
    }

    /// <summary>
    /// Listen-to fields take a list of containers, so the dispatcher goes in as the Result of a
    /// single container.
    /// </summary>
    static List<IActionDispatcherContainer> ListenTo(IActionDispatcher dispatcher) => new List<IActionDispatcherContainer> { new IActionDispatcherContainer { Result = dispatcher } };

    /// <summary>
    /// Tests that need separate zones pass their own names; the rest share the default.
    /// </summary>
    static WorldZone World(string name = "Park") => MakeWorld(name);

    /// <summary>Game data under "Data/folder/name"; GameVarDatabase reads it once, on the game's first use.</summary>
    static T Data<T>(string folder, string name) where T : ScriptableObject
    {
        var asset = ScriptableObject.CreateInstance<T>();
        asset.name = name;
        // For example, Data<LevelCheckPoint>("CheckPoints", "Saved") registers the asset under
        // "Data/CheckPoints/Saved".
        Resources.Register("Data/" + folder + "/" + name, asset);
        return asset;
    }

    /// <summary>A seamless edge of the scene graph, both ways.</summary>
    static SceneEdge Edge(SceneNode from, SceneNode to)
    {
        // The asset name joins the two node names with a hyphen, so nodes A and B give
        // "Data/SceneGraph/A-B".
        var edge = Data<SceneEdge>("SceneGraph", from.name + "-" + to.name);
        edge.From = from;
        edge.To = to;
        return edge;
    }

    /// <summary>A UniqueID as a scene holds it: the scene's own GUID object, with a fixed id.</summary>
    static UniqueID SleepId(string id, Transform parent)
    {
        // The id names the UniqueID's object and is also written into the GUID object's "id"
        // field; one test passes empty ids on purpose.
        var unique = Make<UniqueID>(id, parent);
        var guid = ScriptableObject.CreateInstance<GUIDScriptableObject>();
        Set(guid, "id", id);
        Set(unique, "_GUID", guid);
        return unique;
    }

    /// <summary>Makes node current and runs frames until the graph has loaded and woken all it wants.</summary>
    static void Stream(SceneNode node)
    {
        Manager.ActivateNode(node);
        // One frame lets the activation start before Loading is polled; the 100 bounds the wait,
        // and the two extra frames let newly loaded objects wake and dispatch.
        Engine.Step(0.02f);
        Engine.RunUntil(() => !Manager.Loading, 100, 0.02f);
        Engine.Run(2, 0.02f);
    }

    /// <summary>
    /// The property is read again on every use, so it follows whatever GameController instance is
    /// current.
    /// </summary>
    static SceneGraphManager Manager => GameController.Instance.SceneGraphManager;

    /// <summary>The nodes that have scene roots loaded.</summary>
    static SceneNode[] Rooted(params SceneNode[] nodes) => nodes.Where(Manager.HasSceneRoots).ToArray();

    [Fact]
    public void ActivatingANodeStreamsItsNeighboursAndExtrasInAndTheRestOut()
    {
        // B's root builder stores these two so the test can inspect B's presence and activity
        // flags after B loads.
        SceneIsPresent present = null;
        SceneNodeIsActiveDispatcher active = null;
        var a = MakeSceneNode("A", World());
        var b = MakeSceneNode("B", a.World, root => { present = Make<SceneIsPresent>("Present", root); active = Make<SceneNodeIsActiveDispatcher>("Active", root); });
        var extra = MakeSceneNode("Extra", a.World);
        var faded = MakeSceneNode("Faded", a.World);
        var other = MakeSceneNode("Other", a.World);
        Edge(a, b);
        Edge(faded, a).FadeToBlack = true;
        ((List<SceneNode>)Get(a, "AlsoMakePresent")).Add(extra);
        // Other is made current first, so the activation of A below has to unload something.
        var transitions = new Transitions();
        Manager.TransitionDelegate = transitions;
        Stream(other);

        // A single frame after activation, the load is still in progress and Other has already
        // lost its roots.
        Manager.ActivateNode(a);
        Engine.Step(0.02f);
        Assert.True(Manager.Loading);
        Assert.Empty(Rooted(other));
        Stream(a);
        // Faded reaches A only through a fade-to-black edge and Other has no edge at all, so
        // neither is expected to have roots; Extra is present because A lists it in
        // AlsoMakePresent.
        Assert.Equal(new[] { a, b, extra }, Rooted(a, b, extra, faded, other));
        Assert.True(present.NodePresent.IsEnabled);
        // B is present but not current, so its active dispatcher stays off.
        Assert.False(active.IsEnabled);

        Stream(b);
        Assert.True(active.IsEnabled);
        // Extra belongs to A's list and not to B's, so it unloads once B becomes current.
        Assert.Equal(new[] { a, b }, Rooted(a, b, extra));
        Assert.Equal(new[] { other, a, b }, transitions.Heard);
    }

    [Fact]
    public void ASleepableGetsItsStateBackWhenItsUnloadedRootLoadsAgain()
    {
        var lamps = new List<BooleanDispatcher>();
        ActionDispatcher flip = null;
        SceneNode level = null;
        // The root builder runs on every load of Level, so each load appends four more dispatchers
        // to lamps: Lamp, Dark, Unsaved and Annex, in that order.
        void Toggle(Transform root, string name, UniqueID id, ActionDispatcher source = null)
        {
            var toggle = Wired<ActionToggle>("ListenTo", ListenTo(source ?? flip), root);
            toggle.ToToggle = Make<BooleanDispatcher>(name, root);
            Set(toggle, "Sleep", id);
            lamps.Add(toggle.ToToggle);
        }
        level = MakeSceneNode("Level", World(), root =>
        {
            flip = Make<ActionDispatcher>("Flip", root);
            Toggle(root, "Lamp", SleepId("lamp-toggle", root));
            // Two GUID objects saved before their ids were made, which the serializer keeps empty.
            Toggle(root, "Dark", SleepId("", root), Make<ActionDispatcher>("Still", root));
            Toggle(root, "Unsaved", SleepId("", root));
            // A second root of the node, which wakes in the same Update.
            var annex = new GameObject("Annex");
            annex.SetActive(false);
            // Node is set while the annex is still inactive, so its SceneGraphHierarchy already
            // knows its node when it wakes.
            Set(annex.AddComponent<SceneGraphHierarchy>(), "Node", level);
            Toggle(annex.transform, "Annex", SleepId("annex-toggle", annex.transform));
            annex.SetActive(true);
        });
        var elsewhere = MakeSceneNode("Elsewhere", level.World);
        Stream(level);
        // Flip toggles Lamp, Unsaved and Annex; Dark listens to "Still" and is left alone.
        flip.Dispatch(flip);
        Assert.True(lamps[0].IsEnabled);

        Stream(elsewhere);
        // Unity's bool conversion is false for a destroyed object, so this checks that the first
        // lamp went away with its root.
        Assert.False(lamps[0]);
        Stream(level);
        // The second load's lamps: Lamp and Annex get their flipped state back from their ids,
        // Dark was never toggled, and Unsaved was flipped but has an empty id, so it comes back
        // off.
        Assert.Equal(new[] { true, false, false, true }, lamps.Skip(4).Select(l => l.IsEnabled));
    }

    [Fact]
    public void LoadsCompletingOnTriggerWaitForATriggerComponent()
    {
        var a = MakeSceneNode("A", World());
        var b = MakeSceneNode("B", a.World);
        var other = MakeSceneNode("Other", a.World);
        Edge(a, b);
        Stream(other);
        // With OnTrigger, a finished load waits until a trigger component completes it.
        Manager.CompleteLoad = SceneGraphCompleteLoad.OnTrigger;
        var action = Make<ActionDispatcher>();
        Wired<TriggerSceneGraphLoadOnAction>("ListenTo", ListenTo(action));

        Manager.ActivateNode(a);
        Engine.Run(10, 0.02f);
        Assert.True(Manager.Loading);
        // While the load waits, A and B have no roots yet and Other keeps its roots.
        Assert.Equal(new[] { other }, Rooted(a, b, other));
        action.Dispatch(action);
        Engine.RunUntil(() => !Manager.Loading, 100, 0.02f);
        Engine.Run(2, 0.02f);
        Assert.Equal(new[] { a, b }, Rooted(a, b, other));

        // In Direct style nothing loads until a trigger fires; TriggerSceneGraphLoadOnStart then
        // completes the load within one frame, and Loading is already false.
        Manager.LoadStyle = SceneGraphLoadingStyle.Direct;
        Manager.ActivateNode(other);
        Engine.Run(10, 0.02f);
        Assert.Empty(Rooted(other));
        Make<TriggerSceneGraphLoadOnStart>();
        Engine.Step(0.02f);
        Assert.False(Manager.Loading);
        Assert.Equal(new[] { other }, Rooted(a, b, other));

        Manager.LoadStyle = SceneGraphLoadingStyle.AsyncPreloadFirst;
        Manager.ActivateNode(a);
        Engine.Run(10, 0.02f);
        Assert.True(Manager.Loading);
        // The manager component is destroyed in the middle of an AsyncPreloadFirst load, and A's
        // object must still turn up.
        Object.Destroy(Manager);
        Assert.True(Engine.RunUntil(() => GameObject.Find("A") != null));
    }

    [Fact]
    public void DestroySceneOnActionUnloadsItsSceneOnAPositiveAction()
    {
        ActionDispatcher blast = null;
        var level = MakeSceneNode("Level", World(), root =>
        {
            blast = Make<ActionDispatcher>("Blast", root);
            Wired<DestroySceneOnAction>("ListenTo", ListenTo(blast), root);
        });
        Stream(level);
        // A dispatch in the Default state is not positive, so the scene stays loaded.
        blast.Dispatch(blast, ActionDispatcherState.Default);
        Engine.Run(2, 0.02f);
        Assert.NotEmpty(Rooted(level));

        blast.Dispatch(blast);
        Engine.Run(3, 0.02f);
        Assert.Empty(Rooted(level));
        // After the positive dispatch the node loses its roots and its root object is gone as
        // well.
        Assert.Null(GameObject.Find("Level"));
    }

    [Fact]
    public void SpawnOnlyOnceKeepsItsObjectOnlyBeforeAnyTransitionAndNotAsASecondMain()
    {
        // The main player exists before Start loads, so the PlayerBehaviour copy inside Start
        // would be a second main player.
        var main = SpawnPlayer(Vector3.zero);
        var bonuses = new List<GameObject>();
        GameObject copy = null;
        var start = MakeSceneNode("Start", World(), root =>
        {
            bonuses.Add(Make<SpawnOnlyOnce>("Bonus", root).gameObject);
            copy = Make<SpawnOnlyOnce>("Copy", root).gameObject;
            copy.AddComponent<PlayerBehaviour>();
        });
        var other = MakeSceneNode("Other", start.World);
        // Start is loaded directly, before any graph transition has happened.
        Application.LoadLevelAdditive("Start");
        Engine.Step(0.02f);
        // The bonus survives this first load, while the copy carrying a PlayerBehaviour is removed
        // and the main player is unchanged.
        Assert.True(bonuses[0]);
        Assert.False(copy);
        Assert.Same(main, GameController.Instance.PlayerStateManager.MainPlayer);

        Stream(other);
        Stream(start);
        Assert.NotEmpty(Rooted(start));
        // When Start is streamed back in after a transition, the fresh bonus is removed.
        Assert.False(bonuses[1]);
    }

    [Fact]
    public void TheInterimSceneStreamsTheSavedCheckpointBehindAFadeThenTheServiceChangesLevel()
    {
        var level = MakeSceneNode("Level", World());
        var next = MakeSceneNode("Next", level.World);
        Edge(level, next);
        Data<LevelCheckPoint>("CheckPoints", "Saved").Level = level;
        PlayerProfileManager.Instance.Current.UnlockCheckpoint("Saved");
        // Loading IntermLevel creates an object named "Interim" holding InteremSetting, which the
        // test uses to watch the interim scene come and go.
        Application.RegisterScene("IntermLevel", () => new GameObject("Interim").AddComponent<InteremSetting>());
        var streaming = SuperInjector.AppContainer.Resolve<PinballLevelStreamingService>();
        var load = streaming.PendingLoadForScene("IntermLevel");
        // While "LoadingScene" is unregistered, the pending load cannot run, reports 0 percent,
        // and trying it throws.
        Assert.False(load.CanLoadScene);
        Assert.Equal(0f, load.PercentLoaded);
        Assert.ThrowsAny<System.Exception>(() => load.TryChangeToLevelAsync());

        Application.RegisterScene("LoadingScene", null);
        Assert.Equal(1f, load.PercentLoaded);
        load.TryChangeToLevelAsync();
        Assert.True(Engine.RunUntil(() => GameObject.Find("Interim") != null, 10, 0.02f));
        Engine.Step(0.02f);
        Assert.True(Manager.Loading);
        // One frame after the interim scene appears, the graph is loading and the spawn point is
        // the unlocked checkpoint "Saved".
        Assert.Equal("Saved", GameController.Instance.PlayerStateManager.GetSpawn().name);
        var fade = Singleton<FadeManager>.Instance;
        // The fade manager holds an enabled LoadingHandle for as long as the interim scene
        // streams, and the handle is removed once that scene is gone.
        Assert.True(fade.GetComponent<LoadingHandle>().enabled);
        Assert.True(Engine.RunUntil(() => GameObject.Find("Interim") == null, 100, 0.02f));
        Engine.Run(2, 0.02f);
        Assert.Null(fade.GetComponent<LoadingHandle>());
        // The checkpoint's level and its neighbour Next both have roots.
        Assert.Equal(new[] { level, next }, Rooted(level, next));

        // Changing level through the service to "Next" leaves only Next with roots, even though
        // Next has an edge back to Level.
        streaming.PendingLoadForScene("Next").TryChangeToLevelAsync();
        Engine.Run(10, 0.02f);
        Assert.Equal(new[] { next }, Rooted(level, next));
    }

    [Fact]
    public void PlayerStateManagerSpawnsTheMainPlayerDressedAsItsClassAndRespawnsIt()
    {
        var ball = Data<CharacterClass>("CharacterClasses", "Ball");
        Data<CharacterClass>("CharacterClasses", "Cube");
        // Each class's art prefab makes an object named id + "Art", so a spawned copy appears as
        // "BallArt(Clone)" or "CubeArt(Clone)".
        foreach (var id in new[] { "Ball", "Cube" })
            Resources.RegisterPrefab("Characters/PlayerBodyArt/" + id, () => new GameObject(id + "Art"));
        var players = GameController.Instance.PlayerStateManager;
        Set(players, "DefaultClass", ball);
        var spawner = Make<Cannon>("Spawn");
        spawner.transform.position = new Vector3(3f, 2f, 0f);

        var first = spawner.SpawnPlayer(players);
        Assert.Same(first, players.MainPlayer);
        // The Cannon places the new player at its own position, and the art follows DefaultClass.
        Assert.Equal(new Vector3(3f, 2f, 0f), first.Position);
        Assert.NotNull(first.gameObject.GetComponentInChildren<PlayerArtRoot>().transform.Find("BallArt(Clone)"));
        // A main player already exists, so a second one cannot be declared.
        Assert.False(players.TryDeclareMainPlayer(SpawnPlayer(Vector3.zero)));

        players.RespawnCharacterAsClass(GameVarDatabase.CharacterClassForId("Cube"), spawner);
        Engine.Step(0.02f);
        // The respawn destroys the old player within a frame, dresses the new main player as Cube
        // and saves Cube as the profile's current class.
        Assert.True(first.HasBeenDestroyed);
        Assert.NotNull(players.MainPlayer.gameObject.GetComponentInChildren<PlayerArtRoot>().transform.Find("CubeArt(Clone)"));
        Assert.Equal("Cube", PlayerProfileManager.Instance.Current.GetCurrentClass());
    }

    [Fact]
    public void UnlockCheckpointUnlocksAFrameAfterItsActionForTheDispatcherUnderTheSource()
    {
        var checkpoint = Data<LevelCheckPoint>("CheckPoints", "Bridge");
        checkpoint.CheckpointNumber = 3;
        var sign = Make<LevelCheckpointSource>("Sign");
        sign.Checkpoint = checkpoint;
        var unlocked = Make<CheckpointUnlockedDispatcher>("Unlocked", sign.transform);
        unlocked.DispatchMode = FlagDispatcherMode.FreshlyUnlocked;
        var number = Make<CheckpointNumberLocalizationSource>("Number", sign.transform);
        var reach = Make<ActionDispatcher>("Reach");
        Wired<UnlockCheckpoint>("ListenTo", ListenTo(reach)).Checkpoint = checkpoint;
        Engine.Step(0.02f);
        // One frame lets the source under the sign show the checkpoint's number, 3, as the string
        // "3".
        Assert.Equal("3", number.String);

        reach.Dispatch(reach);
        // The unlock is not done in the same call as the dispatch; it lands during the next frame.
        Assert.False(PlayerProfileManager.Instance.Current.CheckCheckpoint("Bridge"));
        Engine.Step(0.02f);
        Assert.Same(checkpoint, PlayerProfileManager.Instance.Current.GetCheckpoint());
        // The FreshlyUnlocked dispatcher turns on one frame after the unlock, two frames after the
        // action.
        Assert.False(unlocked.IsEnabled);
        Engine.Step(0.02f);
        Assert.True(unlocked.IsEnabled);
    }

    [Fact]
    public void MarkerDispatchersFollowTheFlagAndPlayAsksForTheIntroUntilItIsComplete()
    {
        var marker = Data<GameProgressMarker>("GameProgressMarkers", "Gate");
        marker.World = World();
        // Each call builds a new set of the three dispatchers with Marker already set when they
        // wake: already unlocked, freshly unlocked and is unlocked, in that order.
        IBooleanDispatcher[] Dispatchers() => new IBooleanDispatcher[] { Wired<MarkerAlreadyUnlockedBooleanDispatcher>("Marker", marker),
            Wired<MarkerFreshlyUnlockedBooleanDispatcher>("Marker", marker), Wired<MarkerIsUnlockedBooleanDispatcher>("Marker", marker) };
        var before = Dispatchers();
        Engine.Step(0.02f);
        PlayerProfileManager.Instance.Current.UnlockProgressMarker("Gate");
        var after = Dispatchers();
        Engine.Run(2, 0.02f);
        // The first set saw the marker locked on its first frame, so it reads the later unlock as
        // fresh; the second set woke after the unlock, so it reads it as already unlocked.
        Assert.Equal(new[] { false, true, true }, before.Select(d => d.IsEnabled));
        Assert.Equal(new[] { true, false, true }, after.Select(d => d.IsEnabled));

        var play = Make<TitleScreenPlay>();
        var clicks = new List<bool>();
        play.ClickedWhenIntroComplete.AddListener(() => clicks.Add(true));
        play.ClickedWhenIntroIncomplete.AddListener(() => clicks.Add(false));
        var end = Make<ActionDispatcher>("IntroEnd");
        Wired<SetIntroCompletion>("ListenTo", ListenTo(end));
        // The first click comes before the intro ends; the second comes right after the end action
        // but in the same frame, so it still counts as incomplete; only the click after a step
        // counts as complete.
        play.Click();
        end.Dispatch(end);
        play.Click();
        Engine.Step(0.02f);
        play.Click();
        Assert.Equal(new[] { false, false, true }, clicks);
    }

    [Fact]
    public void TheBuildListsItsScenesInOrderWithoutRepeats()
    {
        // Each call makes a world with the given availability and priority, a checkpoint named
        // after the world, and a first level named world + "1".
        LevelCheckPoint Checkpoint(string world, WorldZoneAvailability availability, int priority)
        {
            var zone = World(world);
            zone.Availability = availability;
            zone.StreamingPriority = priority;
            var checkpoint = Data<LevelCheckPoint>("CheckPoints", world);
            checkpoint.Level = MakeSceneNode(world + "1", zone);
            return checkpoint;
        }
        var intro = Checkpoint("Intro", WorldZoneAvailability.AlwaysAvailable, 0);
        Checkpoint("Free", WorldZoneAvailability.AlwaysAvailable, 2);
        Checkpoint("Paid", WorldZoneAvailability.AvailableOnlyByPurchase, 1);
        Checkpoint("Soon", WorldZoneAvailability.ComingSoon, 0);
        // Intro2 is reachable from Intro1 only through a fade-to-black edge, yet it is expected in
        // the build.
        Edge(intro.Level, MakeSceneNode("Intro2", intro.Level.World)).FadeToBlack = true;
        GameScreen Screen(string path) { var screen = ScriptableObject.CreateInstance<GameScreen>(); Set(screen, "Scene", new SceneInfo(path)); return screen; }
        var build = ScriptableObject.CreateInstance<PinballBuildScenes>();
        Set(build, "InitialScenes", new[] { Screen("Assets/Title.unity") });
        Set(build, "IntroCheckpoints", new[] { intro });
        Set(build, "AfterIntroScenes", new[] { Screen("Assets/Map.unity"), Screen("Assets/Title.unity") });

        // The list is the initial scenes, the two fixed scenes, the intro levels, then the
        // after-intro scenes without the repeated Title, and then the other worlds' levels. Paid
        // (priority 1) comes before Free (priority 2), and Soon, which is ComingSoon, is left out.
        Assert.Equal(new[] { "Assets/Title.unity", PinballBuildScenes.LOAD_CHECKPOINT_SCENE.AssetPath, PinballBuildScenes.EMPTY_SCENE.AssetPath,
            "Assets/Levels/Intro1.unity", "Assets/Levels/Intro2.unity", "Assets/Map.unity", "Assets/Levels/Paid1.unity", "Assets/Levels/Free1.unity" },
            build.GetBuildScenes(new PinballBuildConfigurator(PinballBuildTarget.Other, true, false)));
    }
}
