/*
 * Tests the boot scene. Boot registers a "Boot" scene that creates a GameInitializer, plus an
 * InteremSetting object when interim is true, then loads it. The first test checks the dependency
 * container the initializer builds and shows that a second initializer removes itself. The second
 * test builds a two-cannon level with one checkpoint each, unlocks the second checkpoint in the
 * profile and boots with the interim setting. It then checks that only that checkpoint's spawner
 * puts the single player into its cannon at x 10.
 */
using ModestTree.Zenject;
using UnityEngine;
using Xunit;

public class StartTests : SceneTest
{
    static void Boot(bool interim)
    {
        Application.RegisterScene("Boot", () =>
        {
            new GameObject("GameInitializer").AddComponent<GameInitializer>();
            if (interim) new GameObject("InteremSetting").AddComponent<InteremSetting>();
        });
        Application.LoadLevel("Boot");
    }

    [Fact]
    public void BootSceneBuildsTheContainerAndASecondInitializerDestroysItself()
    {
        Boot(false);
        Engine.Step(0.02f);
        var container = SuperInjector.AppContainer;
        // The interface and the concrete manager, resolved for PinballMarketManager, must be the
        // same instance.
        Assert.Same(container.Resolve<IPinballPurchaseManager>(), container.Resolve<PinballPurchaseManager>(new InjectContext { ParentType = typeof(PinballMarketManager) }));
        Assert.NotNull(container.Resolve<IPinballMarketService>());
        var second = new GameObject("GameInitializer").AddComponent<GameInitializer>();
        Engine.Step(0.02f);
        Assert.False(second.gameObject);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void BootSceneLoadsTheSavedCheckpointsLevelWhoseSpawnerAloneSpawnsThePlayerIntoItsCannon()
    {
        var cannons = new Cannon[2];
        var points = new[] { ScriptableObject.CreateInstance<LevelCheckPoint>(), ScriptableObject.CreateInstance<LevelCheckPoint>() };
        var level = MakeSceneNode("Level", MakeWorld("Meadow"), root =>
        {
            for (int i = 0; i < 2; i++)
            {
                var go = new GameObject("Cannon" + i);
                go.transform.SetParent(root, false);
                go.transform.position = new Vector3(10f * i, 0f, 0f);
                cannons[i] = GamePrefabs.Cannon(go, Engine.CreateAsset(GamePrefabs.TouchClient));
                go.AddComponent<LevelCheckpointSource>().Checkpoint = points[i];
                go.AddComponent<CheckpointSpawner>();
            }
        });
        for (int i = 0; i < 2; i++)
        {
            points[i].name = "Point" + i;
            points[i].Level = level;
            Resources.Register("Data/CheckPoints/" + points[i].name, points[i]);
        }
        ChooseClass();
        PlayerProfileManager.Instance.Current.UnlockCheckpoint("Point1");

        Boot(true);
        // The wait ends once the level's second cannon exists and the interim object is gone; two
        // more frames then let the spawner act.
        Assert.True(Engine.RunUntil(() => cannons[1] != null && !GameObject.Find("InteremSetting")));
        Engine.Run(2, 0.02f);
        var player = GameController.Instance.PlayerStateManager.MainPlayer;
        Assert.Equal(new Vector3(10f, 0f, 0f), player.Position);
        Assert.True(cannons[1].PlayerInsideCannon.IsEnabled);
        Assert.False(cannons[0].PlayerInsideCannon.IsEnabled);
        // Exactly one player body exists, so the other checkpoint spawner spawned nothing.
        Assert.Single(Object.FindObjectsOfType<PlayerBehaviour>());
        Assert.Empty(Engine.Exceptions);
    }
}
