using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of the tests: a fresh engine scene for each test, and small helpers to build objects in it.
/// </summary>
public abstract class SceneTest : IDisposable
{
    protected SceneTest()
    {
        Engine.Start();
        Engine.Reset();
        ResetGameStatics();
    }

    /// <summary>The game's own statics outlive a scene; a fresh test starts without them.</summary>
    static void ResetGameStatics()
    {
        SetStatic(typeof(SuperInjector), "appContainer", null);
        SetStatic(typeof(PlayerProfileManager), "instance", null);
        SetStatic(typeof(GameVarDatabase), "_manifest", null);
        SetStatic(typeof(OnePF.OpenIAB), "payNextPurchase", false);
        SetStatic(typeof(OnePF.OpenIAB), "failNextPurchase", null);
        SetStatic(typeof(GoogleMobileAds.Common.InterstitialClient), "adForNextLoad", false);
        SetStatic(typeof(ScreenshotManager), "ScreenshotFinishedSaving", null);
    }

    protected static void SetStatic(System.Type type, string field, object value)
    {
        type.GetField(field, System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).SetValue(null, value);
    }

    public virtual void Dispose()
    {
        Engine.Reset();
    }

    protected static T Make<T>(string name = null, Transform parent = null) where T : Component
    {
        var go = new GameObject(name ?? typeof(T).Name);
        if (parent != null) go.transform.SetParent(parent, false);
        return go.AddComponent<T>();
    }

    protected static void Set(object target, string field, object value)
    {
        var type = target.GetType();
        while (type.GetField(field, Flags) == null) type = type.BaseType;
        type.GetField(field, Flags).SetValue(target, value);
    }

    protected static object Get(object target, string field)
    {
        var type = target.GetType();
        while (type.GetField(field, Flags) == null) type = type.BaseType;
        return type.GetField(field, Flags).GetValue(target);
    }

    /// <summary>
    /// A player ball: the game's "Prefabs/PlayerBody" prefab, instantiated at the given place.
    /// </summary>
    protected static PlayerBehaviour MakePlayer(Vector2 position)
    {
        var body = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/PlayerBody"), position, Quaternion.identity);
        return body.GetComponent<PlayerBehaviour>();
    }

    /// <summary>Gives the body a character class as PlayerStateManager gives a spawned player.</summary>
    protected static void GiveClass(Component body, string id)
    {
        body.gameObject.AddComponent<CharacterGameInterface>().Class = new CharacterClassInfo(id);
    }

    /// <summary>The game's filter, listing the one character class.</summary>
    protected static CharacterClassFilter Permit(string id)
    {
        var filter = Make<CharacterClassFilter>();
        filter.Classes.Add(ScriptableObject.CreateInstance<CharacterClass>());
        filter.Classes[0].name = id;
        return filter;
    }

    /// <summary>A character class with its body art, chosen in the profile, so the player state manager can spawn.</summary>
    protected static CharacterClassInfo ChooseClass()
    {
        var hero = ScriptableObject.CreateInstance<CharacterClass>();
        hero.name = "Hero";
        Resources.Register("Data/CharacterClasses/Hero", hero);
        Resources.RegisterPrefab("Characters/PlayerBodyArt/Hero", () => new GameObject("HeroArt"));
        PlayerProfileManager.Instance.Current.SetCurrentClass("Hero");
        return GameVarDatabase.CharacterClassForId("Hero");
    }

    /// <summary>A world zone under "Data/WorldZones/id".</summary>
    protected static WorldZone MakeWorld(string id)
    {
        var world = ScriptableObject.CreateInstance<WorldZone>();
        world.name = id;
        Resources.Register("Data/WorldZones/" + id, world);
        return world;
    }

    /// <summary>
    /// A streamed scene of the world: a SceneNode under "Data/SceneGraph/name" and the scene of that name, which
    /// builds one root carrying the node's SceneGraphHierarchy and whatever build puts under it; the root wakes
    /// once built, as a scene's objects do.
    /// </summary>
    protected static SceneNode MakeSceneNode(string name, WorldZone world, Action<Transform> build = null)
    {
        var node = ScriptableObject.CreateInstance<SceneNode>();
        node.name = name;
        node.World = world;
        Set(node, "Scene", new SceneInfo("Assets/Levels/" + name + ".unity"));
        Resources.Register("Data/SceneGraph/" + name, node);
        Application.RegisterScene(name, () =>
        {
            var root = new GameObject(name);
            root.SetActive(false);
            Set(root.AddComponent<SceneGraphHierarchy>(), "Node", node);
            if (build != null) build(root.transform);
            root.SetActive(true);
        });
        return node;
    }

    /// <summary>Makes the node current in the scene graph and runs frames until it is loaded and awake.</summary>
    protected static void StreamTo(SceneNode node)
    {
        var graph = GameController.Instance.SceneGraphManager;
        graph.ActivateNode(node);
        Assert.True(Engine.RunUntil(() => graph.IsPresent(node)));
    }

    /// <summary>
    /// The main camera from "Prefabs/MainCamera" and the player from "Prefabs/PlayerBody" at the
    /// position; the body declares itself the main player.
    /// </summary>
    protected static PlayerBehaviour SpawnPlayer(Vector3 position)
    {
        UnityEngine.Object.Instantiate(Resources.Load("Prefabs/MainCamera"));
        return MakePlayer(position);
    }

    protected static List<IActionDispatcherContainer> ListenTo(params IActionDispatcher[] dispatchers)
    {
        return dispatchers.Select(d => new IActionDispatcherContainer { Result = d }).ToList();
    }

    /// <summary>A component whose fields (name, value, ...) are set before it wakes, as a scene's are.</summary>
    protected static T Build<T>(Transform parent, params object[] fields) where T : Component
    {
        var go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        if (parent != null) go.transform.SetParent(parent, false);
        var component = go.AddComponent<T>();
        for (int i = 0; i < fields.Length; i += 2) Set(component, (string)fields[i], fields[i + 1]);
        go.SetActive(true);
        return component;
    }

    const System.Reflection.BindingFlags Flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;
}
