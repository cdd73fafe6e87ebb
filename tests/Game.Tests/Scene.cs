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
    /// A player ball: the game's "Prefabs/PlayerBody" prefab, instantiated at the given place.
    /// </summary>
    protected static PlayerBehaviour MakePlayer(Vector2 position)
    {
        var body = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/PlayerBody"), position, Quaternion.identity);
        return body.GetComponent<PlayerBehaviour>();
    }

    const System.Reflection.BindingFlags Flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;
}
