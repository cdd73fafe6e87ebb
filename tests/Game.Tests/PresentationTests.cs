using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Camera, splines and meshes, spawners, animation and lifetime helpers, audio.</summary>
public abstract class PresentationTest : SceneTest
{
    protected static CurvySpline Line(Vector3 from, Vector3 to)
    {
        var spline = Make<CurvySpline>();
        spline.Interpolation = CurvyInterpolation.Linear;
        spline.Add(from, to);
        return spline;
    }

    protected static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True(Vector3.Distance(expected, actual) < 0.001f, expected + " != " + actual);
    }

    protected static Vector3[] Vertices(Component c)
    {
        return c.GetComponent<MeshFilter>().sharedMesh.vertices;
    }

    protected static AnimStateHandle State(Animator animator, string name)
    {
        return new AnimStateHandle { Parent = animator, StateName = name };
    }
}

public class CameraTests : PresentationTest
{
    class Target : ICameraTargetInfoSource
    {
        public CameraTargetInfo TargetInfo { get; set; }
    }

    [Fact]
    public void MainCameraEasesTowardItsTargetUntilItMatchesAndJumps()
    {
        var camera = GameController.Instance.CameraManager.MainCamera;
        var info = new CameraTargetInfo { CapturePosition = new Vector3(6f, 4f, -10f), CaptureEulers = new Vector3(0f, 0f, 30f) };
        camera.CurrentTargetInfo = new Target { TargetInfo = info };
        Engine.Step(0.02f);
        Assert.InRange(camera.transform.position.x, 0.01f, 3f);
        Assert.True(Engine.RunUntil(() => camera.CameraPositionMatchesTarget, 600, 0.02f));
        Assert.Equal(30f, camera.transform.eulerAngles.z, 1);

        camera.JumpTo(new CameraTargetInfo { CapturePosition = new Vector3(20f, 0f, -10f) });
        Assert.Equal(new Vector3(20f, 0f, -10f), camera.transform.position);
        Assert.Equal(0f, camera.transform.eulerAngles.z);
        Engine.Step(0.02f);
        Assert.InRange(camera.transform.position.x, 19f, 19.99f);
    }

    [Fact]
    public void FollowPlayerEasesTowardTheNearestPointOfItsSplineOrThePlayer()
    {
        var player = (GameObject)Object.Instantiate(Resources.Load("Prefabs/PlayerBody"));
        player.rigidbody2D.isKinematic = true;
        player.transform.position = new Vector3(4f, 3f, 0f);
        var follower = Make<FollowPlayer>();
        follower.Movement = new CameraConfigDimension(0.1f, Mathf.Infinity);
        follower.OnSpline = Line(Vector3.zero, new Vector3(10f, 0f, 0f));
        Engine.Step(0.02f);
        Assert.InRange(follower.transform.position.x, 0.01f, 3f);
        Engine.Run(100, 0.02f);
        Near(new Vector3(4f, 0f, 0f), follower.transform.position);

        follower.OnSpline = null;
        Engine.Run(100, 0.02f);
        Near(player.transform.position, follower.transform.position);
    }

    [Fact]
    public void ScaleWithCameraDistanceGrowsBeyondItsDistanceOnAPerspectiveCamera()
    {
        var camera = GameController.Instance.CameraManager.MainCamera.camera;
        camera.orthographic = false;
        var near = Make<ScaleWithCameraDistance>("Near");
        near.transform.position = new Vector3(0f, 0f, 30f);
        var far = Make<ScaleWithCameraDistance>("Far");
        far.transform.position = new Vector3(5f, 0f, 90f);
        Engine.Step(0.02f);
        Assert.Equal(Vector3.one, near.transform.localScale);
        Assert.Equal(new Vector3(2f, 2f, 2f), far.transform.localScale);

        camera.orthographic = true;
        Engine.Step(0.02f);
        Assert.Equal(Vector3.one, far.transform.localScale);
    }
}

public class SplineTests : PresentationTest
{
    [Fact]
    public void TrailSpacesItsPointsBehindAMovingObjectWithALineAlongThem()
    {
        var template = Engine.CreateAsset(() => new GameObject("Line", typeof(CyreNiaQuickLine)).GetComponent<CyreNiaQuickLine>());
        var go = new GameObject("Trail");
        go.SetActive(false);
        var trail = go.AddComponent<CurvySplineTrail>();
        trail.MaxDistance = 4f;
        trail.Mesh = template;
        go.SetActive(true);
        for (int i = 0; i < 50; i++)
        {
            go.transform.position += new Vector3(0.2f, 0f, 0f);
            Engine.Step(0.02f);
        }

        var xs = go.GetComponentInChildren<CurvySpline>().ControlPoints.Select(p => p.Position.x).ToArray();
        Assert.Equal(new[] { 10f, 9f, 8f, 7f, 6f }, xs, (a, b) => Mathf.Abs(a - b) < 0.01f);
        var line = Vertices(go.GetComponentInChildren<CyreNiaQuickLine>());
        Assert.Equal(-4f, line.Min(v => v.x), 2);
        Assert.Equal(0f, line.Max(v => v.x), 2);
    }

    [Fact]
    public void QuickLineBuildsItsStripBetweenFromAndToTF()
    {
        var line = Make<CyreNiaQuickLine>();
        line.Spline = Line(Vector3.zero, new Vector3(10f, 0f, 0f));
        line.FromTF = 0.25f;
        line.ToTF = 0.75f;
        line.Width = 2f;
        Engine.Step(0.02f);
        var verts = Vertices(line);
        Assert.Equal(new[] { 2.5f, 7.5f, -1f, 1f }, new[] { verts.Min(v => v.x), verts.Max(v => v.x), verts.Min(v => v.y), verts.Max(v => v.y) });

        line.ToTF = 1f;
        Engine.Step(0.02f);
        Assert.Equal(10f, Vertices(line).Max(v => v.x), 3);
    }

    [Fact]
    public void LineStampGeneratorGivesItsBuilderALineBelowThePathWhenItsSettingsChange()
    {
        var builder = Make<CyreNiaPathMeshBuilder>();
        builder.Spline = Line(Vector3.zero, new Vector3(10f, 0f, 0f));
        var stamp = Make<LineStampGenerator>();
        stamp.builder = builder;
        stamp.Depth = 1f;
        Engine.Step(0.02f);
        Assert.True(stamp.Refresh(false));
        Assert.All(Vertices(builder), v => Assert.Equal(-1f, v.y, 4));
        Assert.Equal(1f, Vertices(builder).Max(v => v.z), 4);
        Assert.False(stamp.Refresh(false));

        stamp.length = 3f;
        Assert.True(stamp.Refresh(false));
        Assert.Equal(2f, Vertices(builder).Max(v => v.z), 4);
    }

    [Fact]
    public void SplineReferenceStaysAwakeAndPassesItsSplinesChangesOnToItsListeners()
    {
        var spline = Line(Vector3.zero, new Vector3(10f, 0f, 0f));
        var reference = Build<CurvySplineReference>(null, "Spline", spline);
        var line = Make<CyreNiaQuickLine>();
        line.Spline = reference;
        Engine.Step(0.02f);
        Assert.True(reference.enabled);
        Assert.Equal(10f, reference.Length, 3);
        Assert.Equal(spline.Interpolate(0.3f), reference.Interpolate(0.3f));

        spline[1].Position = new Vector3(20f, 0f, 0f);
        Engine.Step(0.02f);
        Assert.Equal(20f, reference.Length, 3);
        Assert.Equal(20f, Vertices(line).Max(v => v.x), 3);
    }
}

public class SpawnerTests : PresentationTest
{
    static GameObject Prefab(string name)
    {
        return Engine.CreateAsset(() => new GameObject(name));
    }

    static ConfigurableSpawner Spawner(params object[] fields)
    {
        var spawner = new RuntimePrefabSpawner { ToSpawn = Prefab("Rock"), Placement = RuntimePrefabSpawnerPlacement.AsChild };
        return Build<ConfigurableSpawner>(null, fields.Concat(new object[] { "prefabToSpawn", spawner }).ToArray());
    }

    [Fact]
    public void ConfigurableSpawnerSpawnsOncePerEnableWithPhysicsOrOncePerInterval()
    {
        var once = Spawner("enablePhysics", true, "velocityOnSpawn", new Vector2(3f, 1f));
        var timed = Spawner("spawnContinuously", true, "lowerLimitForInterval", 0.5f, "upperLimitForInterval", 0.5f);
        Assert.Equal(new Vector2(3f, 1f), once.transform.GetChild(0).rigidbody2D.velocity);
        once.enabled = false;
        once.enabled = true;
        Engine.Step(0.25f);
        Assert.Equal(new[] { 2, 0 }, new[] { once.transform.childCount, timed.transform.childCount });
        Engine.Step(0.25f);
        Assert.Null(timed.transform.GetChild(0).rigidbody2D);
        Engine.Run(4, 0.25f);
        Assert.Equal(new[] { 2, 3 }, new[] { once.transform.childCount, timed.transform.childCount });
    }

    [Fact]
    public void SpawnPrefabOnStartSpawnsIntoTheSceneRootThatHoldsIt()
    {
        var prefab = Prefab("Coin");
        SpawnPrefabOnStart spawner = null;
        var room = MakeSceneNode("SpawnRoom", MakeWorld("Spawns"), root =>
        {
            var shelf = new GameObject("Shelf").transform;
            shelf.SetParent(root, false);
            spawner = Make<SpawnPrefabOnStart>("Spawner", shelf);
            spawner.transform.position = new Vector3(2f, 1f, 0f);
            spawner.Spawner = new RuntimePrefabSpawner { ToSpawn = prefab };
        });
        StreamTo(room);
        Engine.Step(0.02f);
        var coin = spawner.transform.parent.parent.Find("Coin(Clone)");
        Assert.Equal(new Vector3(2f, 1f, 0f), coin.position);
    }

    [Fact]
    public void RuntimePrefabSpawnerPlacesTurnsAndScalesAsSet()
    {
        var prefab = Engine.CreateAsset(() => new GameObject("Bolt"));
        prefab.transform.localRotation = Quaternion.Euler(0f, 0f, 30f);
        prefab.transform.localScale = new Vector3(2f, 2f, 2f);
        var parent = new GameObject("Parent").transform;
        parent.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        var spawnerObject = new GameObject("Spawner");
        spawnerObject.transform.SetParent(parent, false);
        spawnerObject.transform.position = new Vector3(3f, 4f, 0f);
        spawnerObject.transform.rotation = Quaternion.Euler(0f, 0f, 45f);

        var spawner = new RuntimePrefabSpawner { ToSpawn = prefab, Placement = RuntimePrefabSpawnerPlacement.AsSibling, UseSpawnedRotation = true, UseSpawnerRotation = true, UseSpawnedScale = true };
        var bolt = spawner.Spawn(spawnerObject).transform;
        Assert.Same(parent, bolt.parent);
        Assert.Equal(new Vector3(3f, 4f, 0f), bolt.position);
        Assert.Equal(75f, bolt.eulerAngles.z, 3);
        Assert.Equal(new Vector3(2f, 2f, 2f), bolt.localScale);
    }
}

public class AnimationHelperTests : PresentationTest
{
    static float TimeIn(Animator animator, string state)
    {
        var info = animator.GetCurrentAnimatorStateInfo(0);
        Assert.True(info.IsName(state));
        return info.normalizedTime;
    }

    [Fact]
    public void DestroyAfterParticleFinishesWaitsForTheLastParticleOfItsChildSystem()
    {
        var owner = Make<DestroyAfterParticleFinishes>();
        var sparks = Make<ParticleSystem>("Sparks", owner.transform);
        sparks.loop = false;
        sparks.duration = 0.5f;
        sparks.startLifetime = 1f;
        sparks.Emit(3);
        Engine.Run(45, 0.02f);
        Assert.True(owner.gameObject);
        Engine.Run(10, 0.02f);
        Assert.False(owner.gameObject);
    }

    [Fact]
    public void DestroyOnEnterStateWaitsForItsStateAndTime()
    {
        var animator = Make<Animator>();
        var doomed = Make<DestroyOnEnterState>();
        doomed.State = State(animator, "Explode");
        doomed.AtOrAboveNormalizedTime = 0.5f;
        animator.Play("Idle");
        Engine.Run(50, 0.02f);
        Assert.True(doomed.gameObject);
        animator.Play("Explode");
        Engine.Run(20, 0.02f);
        Assert.True(doomed.gameObject);
        Engine.Run(10, 0.02f);
        Assert.False(doomed.gameObject);
    }

    [Fact]
    public void OnAPositiveActionOnlyItsStateIsSetAndItsObjectDestroyed()
    {
        var animator = Make<Animator>();
        var source = Make<ActionDispatcher>();
        var doomed = Build<DestroyOnAction>(null, "ListenTo", ListenTo(source));
        Build<SetAnimatorStateOnAction>(null, "ListenTo", ListenTo(source), "animStat", State(animator, "Open"), "TimeInState", 0.25f);
        source.Dispatch(source, ActionDispatcherState.Default);
        Engine.Run(3, 0.02f);
        Assert.True(doomed.gameObject);
        Assert.False(animator.GetCurrentAnimatorStateInfo(0).IsName("Open"));
        source.Dispatch(source);
        Engine.Step(0.02f);
        Assert.Equal(0.25f, TimeIn(animator, "Open"));
        Assert.False(doomed.gameObject);
    }

    [Fact]
    public void RendererTimedBooleanOnActionShowsTheElapsedPartOfTheTimer()
    {
        var animator = Make<Animator>();
        animator.speed = 0f;
        var source = Make<ActionDispatcher>();
        var timed = Build<TimedBooleanOnAction>(null, "ListenTo", ListenTo(source), "Timer", 2f);
        var renderer = Make<RendererTimedBooleanOnAction>();
        renderer.State = State(animator, "Charge");
        renderer.BooleanOnAction = timed;
        Engine.Step(0.02f);
        Assert.Equal(1f, TimeIn(animator, "Charge"));
        source.Dispatch(source);
        Engine.Run(50, 0.02f);
        Assert.Equal(0.5f, TimeIn(animator, "Charge"), 1);
        Engine.Run(60, 0.02f);
        Assert.Equal(1f, TimeIn(animator, "Charge"));
    }

    [Fact]
    public void RobotAnimationTriggersOneOfItsAnimationsOncePerRandomizeEvent()
    {
        var animator = Make<Animator>();
        animator.speed = 0f;
        var robot = Make<RobotAnimationRenderer>();
        robot.random = robot.gameObject.AddComponent<RandomizeAnimation>();
        robot.Offset = 0.3f;
        robot.defaultAnimation = State(animator, "Idle");
        robot.Anims = new[] { "Wave", "Spin" }.Select(n => new AnimParameterSelector { Parent = animator, Name = n }).ToArray();
        Engine.Step(0.02f);
        Assert.Equal(0.3f, TimeIn(animator, "Idle"));

        robot.SendMessage("Randomize");
        Engine.Step(0.02f);
        Assert.True(animator.GetBool("Wave") ^ animator.GetBool("Spin"));
        animator.ResetTrigger("Wave");
        animator.ResetTrigger("Spin");
        Engine.Step(0.02f);
        Assert.False(animator.GetBool("Wave") || animator.GetBool("Spin"));
    }

    [Fact]
    public void RotateLightningTurnsByItsRateSinceStartOnlyWhileVisible()
    {
        var bolt = Make<RotateLightning>();
        bolt.RotationRate = new Vector3(0f, 0f, 45f);
        var renderer = bolt.gameObject.AddComponent<MeshRenderer>();
        Engine.Run(51, 0.02f);
        Assert.Equal(45f, bolt.transform.eulerAngles.z, 2);
        renderer.enabled = false;
        Engine.Step(0.02f);
        var held = bolt.transform.eulerAngles.z;
        Engine.Run(50, 0.02f);
        Assert.Equal(held, bolt.transform.eulerAngles.z);
        renderer.enabled = true;
        Engine.Step(0.02f);
        Assert.Equal(91.8f, bolt.transform.eulerAngles.z, 2);
    }

    [Fact]
    public void RotateParticlesByVelocityTurnsEachParticleAlongItsWorldVelocity()
    {
        var system = Make<ParticleSystem>();
        system.transform.rotation = Quaternion.Euler(0f, 0f, 90f);
        Make<RotateParticlesByVelocity>().System = system;
        system.SetParticles(new[] { Vector3.right, Vector3.down }.Select(v => new ParticleSystem.Particle { velocity = v, lifetime = 5f }).ToArray(), 2);
        Engine.Step(0.02f);
        var particles = new ParticleSystem.Particle[2];
        system.GetParticles(particles);
        Assert.Equal(-90f, particles[0].rotation, 3);
        Assert.Equal(0f, particles[1].rotation, 3);
    }
}

public class AudioTests : PresentationTest
{
    [Fact]
    public void AudioObjectPlaysAndStopsItsGroupOnOneTransform()
    {
        var sound = ScriptableObject.CreateInstance<AudioObject>();
        sound.name = "Zap";
        Transform a = new GameObject("A").transform, b = new GameObject("B").transform;
        sound.Play(a);
        sound.Play(b);
        Assert.Equal(new[] { "Zap" }, MasterAudio.GroupsPlayingOn(a));
        sound.Stop(a);
        Assert.Empty(MasterAudio.GroupsPlayingOn(a));
        Assert.Equal(new[] { "Zap" }, MasterAudio.GroupsPlayingOn(b));
    }

    [Fact]
    public void PlaylistOverridesHoldTheirPlaylistWhileEnabledAndTheHighestPriorityPlays()
    {
        var calm = ScriptableObject.CreateInstance<SoundtrackObject>();
        var boss = ScriptableObject.CreateInstance<SoundtrackObject>();
        var low = Make<DefaultPlaylistOverride>();
        low.Soundtrack = calm;
        low.priority = 1f;
        var high = Make<DefaultPlaylistOverride>();
        high.Soundtrack = boss;
        high.priority = 5f;
        var manager = Singleton<MasterAudioSoundtrackManager>.Instance;
        Engine.Step(0.02f);
        Assert.Same(boss, manager.CurrentPlaylist);
        high.enabled = false;
        Assert.Same(calm, manager.CurrentPlaylist);
        high.enabled = true;
        Assert.Same(boss, manager.CurrentPlaylist);
        Object.Destroy(high.gameObject);
        low.enabled = false;
        Engine.Step(0.02f);
        Assert.Null(manager.CurrentPlaylist);
    }
}
