using System;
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
    /// Game data: a ScriptableObject registered under "Data/folder/name", where GameVarDatabase reads it. GameVarDatabase
    /// reads it once, on the game's first use: register the data before that.
    /// </summary>
    protected static T Data<T>(string folder, string name) where T : ScriptableObject
    {
        var asset = ScriptableObject.CreateInstance<T>();
        asset.name = name;
        Resources.Register("Data/" + folder + "/" + name, asset);
        return asset;
    }

    /// <summary>
    /// A node of the scene graph in a world, and its scene, registered with the engine by the node's name: the
    /// scene's root carries SceneGraphHierarchy for the node, and fill adds the scene's objects under it before they wake.
    /// </summary>
    protected static SceneNode Node(string name, WorldZone world, Action<Transform> fill = null)
    {
        var node = Data<SceneNode>("SceneGraph", name);
        node.World = world;
        Set(node, "Scene", new SceneInfo("Assets/Scenes/" + name + ".unity"));
        Application.RegisterScene(name, () =>
        {
            var root = new GameObject(name);
            root.SetActive(false);
            Set(root.AddComponent<SceneGraphHierarchy>(), "Node", node);
            if (fill != null) fill(root.transform);
            root.SetActive(true);
        });
        return node;
    }

    /// <summary>A seamless edge of the scene graph, both ways.</summary>
    protected static SceneEdge Edge(SceneNode from, SceneNode to)
    {
        var edge = Data<SceneEdge>("SceneGraph", from.name + "-" + to.name);
        edge.From = from;
        edge.To = to;
        return edge;
    }

    /// <summary>A sleepable's UniqueID as a scene holds it: the scene's own GUID object, with a fixed id.</summary>
    protected static UniqueID SleepId(string id, Transform parent)
    {
        var unique = Make<UniqueID>(id, parent);
        var guid = ScriptableObject.CreateInstance<GUIDScriptableObject>();
        Set(guid, "id", id);
        Set(unique, "_GUID", guid);
        return unique;
    }

    /// <summary>Makes node the current one and steps frames until the scene graph has loaded and woken what it wants.</summary>
    protected static void Stream(SceneNode node)
    {
        var manager = GameController.Instance.SceneGraphManager;
        manager.ActivateNode(node);
        Engine.Step(0.02f);
        Engine.RunUntil(() => !manager.Loading, 100, 0.02f);
        Engine.Run(2, 0.02f);
    }

    const System.Reflection.BindingFlags Flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;
}
