using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The host's part of starting the game, as Unity does it: it starts the engine stand-in, registers
/// a little game data and a level, loads the boot scene (an object with GameInitializer and the
/// InteremSetting that starts at the saved checkpoint), feeds a touch drag and release on the
/// player, runs frames and prints what the game logs and computes.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Engine.Start();

        var world = Asset<WorldZone>("Data/WorldZones/Meadow");
        world.Availability = WorldZoneAvailability.AlwaysAvailable;
        var level = Asset<SceneNode>("Data/SceneGraph/MeadowOne");
        SetField(level, "Scene", new SceneInfo("Assets/Scenes/MeadowOne.unity"));
        level.World = world;
        var checkpoint = Asset<LevelCheckPoint>("Data/CheckPoints/MeadowOneStart");
        checkpoint.Level = level;
        Asset<CharacterClass>("Data/CharacterClasses/Hero");
        Resources.RegisterPrefab("Characters/PlayerBodyArt/Hero", () => new GameObject("HeroArt", typeof(SpriteRenderer)));

        // As a saved game would: the checkpoint reached last and the character chosen.
        PlayerProfileManager.Instance.Current.UnlockCheckpoint(checkpoint.ID);
        PlayerProfileManager.Instance.Current.SetCurrentClass("Hero");

        Cannon cannon = null;
        Application.RegisterScene("MeadowOne", () =>
        {
            var root = new GameObject("MeadowOne");
            root.SetActive(false);
            SetField(root.AddComponent<SceneGraphHierarchy>(), "Node", level);
            var cannonObject = new GameObject("Cannon");
            cannonObject.transform.SetParent(root.transform, false);
            cannon = GamePrefabs.Cannon(cannonObject, Engine.CreateAsset(GamePrefabs.TouchClient));
            // The checkpoint's spawner: the cannon spawns the player when the saved checkpoint is this one.
            cannonObject.AddComponent<LevelCheckpointSource>().Checkpoint = checkpoint;
            cannonObject.AddComponent<CheckpointSpawner>();
            Part<PhysicsBumper>(root, "Bumper", new Vector3(3f, 12f), 1.5f, false).BumperInfo = BumperData.CreateInstance<BumperData>();
            Part<PhysicsCollectible>(root, "Star", new Vector3(1f, 4f), 1.5f, true).ComboModifiers.Add(new ComboModifierInfo { IncrementScore = 5 });
            // The camera follows the ball from a target 10 units in front of an object that follows the player.
            var follow = new GameObject("FollowPlayer").AddComponent<FollowPlayer>();
            follow.transform.SetParent(root.transform, false);
            follow.Movement = new CameraConfigDimension(0.2f, Mathf.Infinity);
            var target = new GameObject("CameraTarget");
            target.transform.SetParent(follow.transform, false);
            target.transform.localPosition = new Vector3(0f, 0f, -10f);
            target.AddComponent<CameraTarget>();
            root.SetActive(true);
        });
        Application.RegisterScene("Boot", () =>
        {
            new GameObject("GameInitializer").AddComponent<GameInitializer>();
            new GameObject("InteremSetting").AddComponent<InteremSetting>();
        });
        Application.LoadLevel("Boot");
        Engine.RunUntil(() => cannon != null && !GameObject.Find("InteremSetting"));

        Engine.Run(10);
        var player = (PlayerBehaviour)Singleton<GameController>.Instance.PlayerStateManager.MainPlayer;

        // A touch that starts on the ball, drags down and away, then lets go.
        var start = Camera.main.WorldToScreenPoint(player.transform.position);
        Touch(TouchPhase.Began, start);
        for (int i = 1; i <= 30; i++)
        {
            Touch(TouchPhase.Moved, start - new Vector3(i, 4 * i, 0f));
        }
        Touch(TouchPhase.Ended, start - new Vector3(30f, 120f, 0f));
        Input.SetTouches();
        Engine.Run(60);

        var body = player.GetComponent<Rigidbody2D>();
        Console.WriteLine("player at " + player.transform.position + ", velocity " + body.velocity);
        Console.WriteLine("camera at " + Camera.main.transform.position);
        Console.WriteLine("combo total " + Singleton<GameController>.Instance.ComboController.CurrentResult.TotalPoints);
    }

    static void Touch(TouchPhase phase, Vector3 position)
    {
        Input.SetTouches(new Touch { fingerId = 0, phase = phase, position = position });
        Engine.Step(1f / 60f);
    }

    static T Asset<T>(string path) where T : ScriptableObject
    {
        var asset = ScriptableObject.CreateInstance<T>();
        asset.name = path.Substring(path.LastIndexOf('/') + 1);
        Resources.Register(path, asset);
        return asset;
    }

    static T Part<T>(GameObject root, string name, Vector3 position, float radius, bool trigger) where T : Component
    {
        var part = new GameObject(name);
        part.transform.SetParent(root.transform, false);
        part.transform.position = position;
        var collider = part.AddComponent<CircleCollider2D>();
        collider.radius = radius;
        collider.isTrigger = trigger;
        return part.AddComponent<T>();
    }

    // The editor serializes private fields of scene objects and assets; built in code, they are set by name.
    static void SetField(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    }
}
