/*
 * Tests the presentation components (camera following, spline trails and mesh strips, spawners,
 * animation-driven helpers and audio). Each test builds its objects in a fresh engine scene
 * through the SceneTest helpers and advances time only with Engine.Step and Engine.Run. The frame
 * counts and frame lengths are chosen so that every assertion lands on a traced number.
 * PresentationTest gives the fixture classes a straight spline, a mesh vertex reader and an
 * animator state handle. Its Dispose fails any test that leaves a recorded engine exception
 * behind.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Camera, splines and meshes, spawners, animation and lifetime helpers, audio.</summary>
public abstract class PresentationTest : SceneTest
{
    /// <summary>A straight spline 10 long along x from the origin.</summary>
    protected static CurvySpline Line()
    {
        var spline = Make<CurvySpline>();
        // Linear interpolation keeps the curve straight, so a TF maps linearly onto x; for
        // example, TF 0.25 lands at x 2.5, which the QuickLine test relies on.
        spline.Interpolation = CurvyInterpolation.Linear;
        spline.Add(Vector3.zero, new Vector3(10f, 0f, 0f));
        return spline;
    }

    /// <summary>
    /// Reads the shared mesh of the MeshFilter on the component's own object, so callers step the
    /// engine first to let the component build that mesh.
    /// </summary>
    protected static Vector3[] Vertices(Component c)
    {
        return c.GetComponent<MeshFilter>().sharedMesh.vertices;
    }

    /// <summary>No test here may leave an exception thrown inside an engine message.</summary>
    public override void Dispose()
    {
        // The exceptions are copied before base.Dispose resets the engine, so the reset cannot
        // drop them. They are asserted afterwards, so the scene is still reset when the assertion
        // throws.
        var thrown = Engine.Exceptions.ToList();
        base.Dispose();
        Assert.Empty(thrown);
    }

    protected static AnimStateHandle State(Animator animator, string name)
    {
        // The handle pairs an animator with a state name; tests pass it through Build as a field
        // value.
        return new AnimStateHandle { Parent = animator, StateName = name };
    }
}

public class CameraTests : PresentationTest
{
    [Fact]
    public void MainCameraEasesTowardItsTargetUntilItMatchesAndJumps()
    {
        var camera = GameController.Instance.CameraManager.MainCamera;
        var target = Make<CameraTarget>();
        // The target sits at (6, 4, -10), turned 30° about z, and the camera starts elsewhere.
        target.transform.position = new Vector3(6f, 4f, -10f);
        target.transform.eulerAngles = new Vector3(0f, 0f, 30f);
        Engine.Step(0.02f);
        // After one 0.02 s frame, x lies strictly between the start and the target, which shows an
        // ease rather than a jump.
        Assert.InRange(camera.transform.position.x, 0.01f, 3f);
        // The camera may take up to 600 frames of 0.02 s (12 s) to report that it matches its
        // target.
        Assert.True(Engine.RunUntil(() => camera.CameraPositionMatchesTarget, 600, 0.02f));
        // Precision 1 compares the angle rounded to one decimal place.
        Assert.Equal(30f, camera.transform.eulerAngles.z, 1);
        // Disabling the first target hands control to the newer one, and with no enabled target
        // left the current info is null.
        var next = Make<CameraTarget>();
        target.enabled = false;
        Assert.Same(next, camera.CurrentTargetInfo);
        next.enabled = false;
        Assert.Null(camera.CurrentTargetInfo);

        // JumpTo moves the camera at once, with no easing. It also zeroes z because this info
        // carries only a capture position.
        camera.JumpTo(new CameraTargetInfo { CapturePosition = new Vector3(20f, 0f, -10f) });
        Assert.Equal(new Vector3(20f, 0f, -10f), camera.transform.position);
        Assert.Equal(0f, camera.transform.eulerAngles.z);
    }

    [Fact]
    public void FollowPlayerEasesTowardTheNearestPointOfItsSplineOrThePlayer()
    {
        var player = MakePlayer(new Vector2(4f, 3f));
        // A kinematic body keeps the player at (4, 3), so the follower's goal does not drift
        // during the run.
        player.rigidbody2D.isKinematic = true;
        var follower = Make<FollowPlayer>();
        follower.Movement = new CameraConfigDimension(0.1f, Mathf.Infinity);
        follower.OnSpline = Line();
        // The first frame moves the follower only part of the way, so its x stays between 0.01 and
        // 3.
        Engine.Step(0.02f);
        Assert.InRange(follower.transform.position.x, 0.01f, 3f);
        Engine.Run(100, 0.02f);
        // The nearest point of the line y = 0 to the player at (4, 3) is (4, 0). Unity's == on
        // Vector3 allows only a tiny tolerance, so 100 frames must have let the ease settle there.
        Assert.True(follower.transform.position == new Vector3(4f, 0f, 0f));

        // With no spline, the follower eases straight to the player's own position.
        follower.OnSpline = null;
        Engine.Run(100, 0.02f);
        Assert.True(follower.transform.position == player.transform.position);
    }

    [Fact]
    public void ScaleWithCameraDistanceGrowsBeyondItsDistanceOnAPerspectiveCamera()
    {
        var camera = GameController.Instance.CameraManager.MainCamera.camera;
        // The scaling applies only while the camera is perspective.
        camera.orthographic = false;
        Transform near = Make<ScaleWithCameraDistance>().transform, far = Make<ScaleWithCameraDistance>().transform;
        near.position = new Vector3(0f, 0f, 30f);
        far.position = new Vector3(5f, 0f, 90f);
        // One frame is enough: the object at z 30 keeps unit scale while the one at z 90 doubles.
        Engine.Step(0.02f);
        Assert.Equal(new[] { Vector3.one, new Vector3(2f, 2f, 2f) }, new[] { near.localScale, far.localScale });

        // Switching back to orthographic resets the far object to unit scale within one frame.
        camera.orthographic = true;
        Engine.Step(0.02f);
        Assert.Equal(Vector3.one, far.localScale);
    }
}

public class SplineTests : PresentationTest
{
    [Fact]
    public void TrailSpacesItsPointsBehindAMovingObjectWithALineAlongThem()
    {
        // The template is an asset QuickLine, handed to the trail as its Mesh field.
        var template = Engine.CreateAsset(() => new GameObject("Line", typeof(CyreNiaQuickLine)).GetComponent<CyreNiaQuickLine>());
        // Build sets MaxDistance and Mesh while the object is still inactive, so the trail wakes
        // with them.
        var go = Build<CurvySplineTrail>(null, "MaxDistance", 4f, "Mesh", template).gameObject;
        // Fifty moves of 0.2 units, one per frame, carry the object from x 0 to x 10.
        for (int i = 0; i < 50; i++)
        {
            go.transform.position += new Vector3(0.2f, 0f, 0f);
            Engine.Step(0.02f);
        }

        var xs = go.GetComponentInChildren<CurvySpline>().ControlPoints.Select(p => p.Position.x).ToArray();
        // The control points sit one unit apart, from the current x of 10 back to 6, which spans
        // MaxDistance 4 behind the object. The comparer allows 0.01 of drift.
        Assert.Equal(new[] { 10f, 9f, 8f, 7f, 6f }, xs, (a, b) => Mathf.Abs(a - b) < 0.01f);
        var line = Vertices(go.GetComponentInChildren<CyreNiaQuickLine>());
        // The line's vertices run from -4 to 0 in the object's local space, which is the same
        // 4-unit stretch behind it.
        Assert.Equal(new[] { -4f, 0f }, new[] { line.Min(v => v.x), line.Max(v => v.x) }, (a, b) => Mathf.Abs(a - b) < 0.01f);
    }

    [Fact]
    public void QuickLineBuildsItsStripBetweenFromAndToTF()
    {
        // On the 10-long line, TF 0.25 to 0.75 gives x 2.5 to 7.5, and Width 2 gives y from -1 to
        // 1.
        var line = Build<CyreNiaQuickLine>(null, "Spline", Line(), "FromTF", 0.25f, "ToTF", 0.75f, "Width", 2f);
        Engine.Step(0.02f);
        var verts = Vertices(line);
        Assert.Equal(new[] { 2.5f, 7.5f, -1f, 1f }, new[] { verts.Min(v => v.x), verts.Max(v => v.x), verts.Min(v => v.y), verts.Max(v => v.y) });

        // Changing ToTF after waking is picked up on the next frame, extending the strip to the
        // spline's end at x 10.
        line.ToTF = 1f;
        Engine.Step(0.02f);
        Assert.Equal(10f, Vertices(line).Max(v => v.x), 3);

        // From within the last step of the spline's approximation to the end.
        line = Build<CyreNiaQuickLine>(null, "Spline", Line(), "FromTF", 0.97f, "Width", 2f);
        // From TF 0.97, the strip must start exactly at x 9.7 and not snap to a coarser
        // approximation point.
        Engine.Step(0.02f);
        Assert.Equal(9.7f, Vertices(line).Min(v => v.x), 3);
    }

    [Fact]
    public void LineStampGeneratorGivesItsBuilderALineBelowThePathWhenItsSettingsChange()
    {
        var builder = Make<CyreNiaPathMeshBuilder>();
        builder.Spline = Line();
        // The generator is wired to a builder that already follows the 10-long line.
        var stamp = Build<LineStampGenerator>(null, "builder", builder, "Depth", 1f);
        Engine.Step(0.02f);
        // The first Refresh(false) after waking reports a change and writes the mesh. Every vertex
        // then sits at y -1, Depth below the path, and the largest z is 1.
        Assert.True(stamp.Refresh(false));
        Assert.All(Vertices(builder), v => Assert.Equal(-1f, v.y, 4));
        Assert.Equal(1f, Vertices(builder).Max(v => v.z), 4);
        // A second Refresh with unchanged settings reports false.
        Assert.False(stamp.Refresh(false));

        // Changing length makes Refresh report true again, and the largest z becomes 2.
        stamp.length = 3f;
        Assert.True(stamp.Refresh(false));
        Assert.Equal(2f, Vertices(builder).Max(v => v.z), 4);
    }

    [Fact]
    public void SplineReferenceStaysAwakeAndPassesItsSplinesChangesOnToItsListeners()
    {
        var spline = Line();
        // The QuickLine is given the reference, not the spline, so every change must reach it
        // through the reference.
        var reference = Build<CurvySplineReference>(null, "Spline", spline);
        var line = Build<CyreNiaQuickLine>(null, "Spline", reference);
        Engine.Step(0.02f);
        // The reference stays enabled after waking, and it answers Length and Interpolate exactly
        // as the spline it wraps.
        Assert.True(reference.enabled);
        Assert.Equal(10f, reference.Length, 3);
        Assert.Equal(spline.Interpolate(0.3f), reference.Interpolate(0.3f));

        // Moving the second control point to x 20 doubles the length. After one frame, both the
        // reference and the listening line report 20.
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
        // The prefab is an asset GameObject, so spawning it creates clones and leaves the prefab
        // itself alone.
        return Engine.CreateAsset(() => new GameObject(name));
    }

    /// <summary>
    /// Appends the prefabToSpawn pair to the caller's name/value pairs. The AsChild placement makes
    /// each spawn a child, so childCount counts spawns.
    /// </summary>
    static ConfigurableSpawner Spawner(params object[] fields)
    {
        var spawner = new RuntimePrefabSpawner { ToSpawn = Prefab("Rock"), Placement = RuntimePrefabSpawnerPlacement.AsChild };
        return Build<ConfigurableSpawner>(null, fields.Concat(new object[] { "prefabToSpawn", spawner }).ToArray());
    }

    [Fact]
    public void ConfigurableSpawnerSpawnsOncePerEnableWithPhysicsOrOncePerInterval()
    {
        // With physics enabled, this spawner spawns as soon as Build activates it, and the clone's
        // body gets the set velocity.
        var once = Spawner("enablePhysics", true, "velocityOnSpawn", new Vector2(3f, 1f));
        // Equal lower and upper limits fix the interval at exactly 0.5 s.
        var timed = Spawner("spawnContinuously", true, "lowerLimitForInterval", 0.5f, "upperLimitForInterval", 0.5f);
        Assert.Equal(new Vector2(3f, 1f), once.transform.GetChild(0).rigidbody2D.velocity);
        // Toggling enabled off and on makes the physics spawner spawn a second time.
        once.enabled = false;
        once.enabled = true;
        Engine.Step(0.25f);
        // At 0.25 s the timed spawner has not spawned yet.
        Assert.Equal(new[] { 2, 0 }, new[] { once.transform.childCount, timed.transform.childCount });
        Engine.Step(0.25f);
        // At 0.5 s the first timed spawn exists, and it has no body because physics is off.
        Assert.Null(timed.transform.GetChild(0).rigidbody2D);
        Engine.Run(4, 0.25f);
        // Four more 0.25 s frames reach 1.5 s, which gives three timed spawns at 0.5 s each, while
        // the physics spawner stays at two.
        Assert.Equal(new[] { 2, 3 }, new[] { once.transform.childCount, timed.transform.childCount });
    }

    [Fact]
    public void SpawnPrefabOnStartSpawnsIntoItsSceneRootTurnedAndScaledAsSet()
    {
        var prefab = Prefab("Coin");
        prefab.transform.localRotation = Quaternion.Euler(0f, 0f, 30f);
        prefab.transform.localScale = new Vector3(2f, 2f, 2f);
        Transform root = null;
        // Everything below is built inside the streamed scene's root, which has scale 0.5, so the
        // spawner wakes as part of loading.
        var room = MakeSceneNode("SpawnRoom", MakeWorld("Spawns"), r =>
        {
            root = r;
            root.localScale = new Vector3(0.5f, 0.5f, 0.5f);
            // The three flags make the clone combine the prefab's 30° with the spawner's 45° and
            // keep the prefab's own scale.
            var spawn = new RuntimePrefabSpawner { ToSpawn = prefab, UseSpawnedRotation = true, UseSpawnerRotation = true, UseSpawnedScale = true };
            var spawner = Build<SpawnPrefabOnStart>(root, "Spawner", spawn).transform;
            spawner.position = new Vector3(2f, 1f, 0f);
            spawner.rotation = Quaternion.Euler(0f, 0f, 45f);
        });
        // Streaming runs frames until the scene is present, so the spawn from Start has already
        // happened.
        StreamTo(room);
        var coin = root.Find("Coin(Clone)");
        // The clone sits at the spawner's position and is turned 30 + 45 = 75°. Its local scale
        // stays (2, 2, 2) even under the half-scale root.
        Assert.Equal(new Vector3(2f, 1f, 0f), coin.position);
        Assert.Equal(75f, coin.eulerAngles.z, 3);
        Assert.Equal(new Vector3(2f, 2f, 2f), coin.localScale);
    }
}

public class AnimationHelperTests : PresentationTest
{
    /// <summary>
    /// Fails unless layer 0 is in the named state, then returns that state's normalized time.
    /// </summary>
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
        // The system does not loop, and its three particles live 1 s each.
        sparks.Emit(3);
        // At 45 × 0.02 = 0.9 s the last particles are still alive; Unity's implicit bool on the
        // object is still true.
        Engine.Run(45, 0.02f);
        Assert.True(owner.gameObject);
        // After ten more frames, at 1.1 s, they have expired and the owner's object is destroyed.
        Engine.Run(10, 0.02f);
        Assert.False(owner.gameObject);
    }

    [Fact]
    public void DestroyOnEnterStateWaitsForItsStateAndTime()
    {
        var animator = Make<Animator>();
        var doomed = Build<DestroyOnEnterState>(null, "State", State(animator, "Explode"), "AtOrAboveNormalizedTime", 0.5f);
        animator.Play("Idle");
        // Time spent in another state never counts, however long it runs.
        Engine.Run(50, 0.02f);
        Assert.True(doomed.gameObject);
        animator.Play("Explode");
        // The object survives 0.4 s in Explode and is gone by 0.6 s, once the state's normalized
        // time reaches 0.5.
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
        // A dispatch with the Default state triggers neither listener: the object survives and the
        // animator does not enter Open.
        source.Dispatch(source, ActionDispatcherState.Default);
        Engine.Run(3, 0.02f);
        Assert.True(doomed.gameObject);
        Assert.False(animator.GetCurrentAnimatorStateInfo(0).IsName("Open"));
        // A dispatch without a state argument triggers both: Open is entered at normalized time
        // 0.25, and the object is destroyed.
        source.Dispatch(source);
        Engine.Step(0.02f);
        Assert.Equal(0.25f, TimeIn(animator, "Open"));
        Assert.False(doomed.gameObject);
    }

    [Fact]
    public void RendererTimedBooleanOnActionShowsTheElapsedPartOfTheTimer()
    {
        var animator = Make<Animator>();
        // With speed 0, normalized time moves only when the renderer sets it.
        animator.speed = 0f;
        var source = Make<ActionDispatcher>();
        var timed = Build<TimedBooleanOnAction>(null, "ListenTo", ListenTo(source), "Timer", 2f);
        Build<RendererTimedBooleanOnAction>(null, "State", State(animator, "Charge"), "BooleanOnAction", timed);
        Engine.Step(0.02f);
        // Before any action the renderer shows 1.
        Assert.Equal(1f, TimeIn(animator, "Charge"));
        source.Dispatch(source);
        // 50 frames are 1 s of the 2 s timer, so the renderer shows about 0.5 (checked to one
        // decimal place).
        Engine.Run(50, 0.02f);
        Assert.Equal(0.5f, TimeIn(animator, "Charge"), 1);
        // At 2.2 s the timer has run out, and the renderer shows 1 again.
        Engine.Run(60, 0.02f);
        Assert.Equal(1f, TimeIn(animator, "Charge"));
    }

    [Fact]
    public void RobotAnimationTriggersOneOfItsAnimationsOncePerRandomizeEvent()
    {
        var animator = Make<Animator>();
        // Speed 0 keeps Offset as the visible normalized time of the default state.
        animator.speed = 0f;
        var random = Make<RandomizeAnimation>();
        var anims = new[] { "Wave", "Spin" }.Select(n => new AnimParameterSelector { Parent = animator, Name = n }).ToArray();
        Build<RobotAnimationRenderer>(null, "random", random, "Offset", 0.3f, "defaultAnimation", State(animator, "Idle"), "Anims", anims);
        Engine.Step(0.02f);
        Assert.Equal(0.3f, TimeIn(animator, "Idle"));

        // One Randomize message sets exactly one of the two triggers, which the XOR checks.
        random.SendMessage("Randomize");
        Engine.Step(0.02f);
        Assert.True(animator.GetBool("Wave") ^ animator.GetBool("Spin"));
        // Once both triggers are cleared, a further frame sets neither, so each event fires only
        // once.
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
        // The first frame starts the timer, so 50 × 0.02 = 1 s has passed, and the angle is 45 × 1
        // = 45°.
        Engine.Run(51, 0.02f);
        Assert.Equal(45f, bolt.transform.eulerAngles.z, 2);
        // While the renderer is disabled, the angle holds through 50 frames.
        renderer.enabled = false;
        Engine.Step(0.02f);
        var held = bolt.transform.eulerAngles.z;
        Engine.Run(50, 0.02f);
        Assert.Equal(held, bolt.transform.eulerAngles.z);
        renderer.enabled = true;
        // The angle follows total time since start, not only the visible time. That is 102 frames
        // × 0.02 = 2.04 s, and 45 × 2.04 = 91.8°.
        Engine.Step(0.02f);
        Assert.Equal(91.8f, bolt.transform.eulerAngles.z, 2);
    }

    [Fact]
    public void RotateParticlesByVelocityTurnsEachParticleAlongItsWorldVelocity()
    {
        var system = Make<ParticleSystem>();
        system.transform.rotation = Quaternion.Euler(0f, 0f, 90f);
        Make<RotateParticlesByVelocity>().System = system;
        // Two particles are set with a 5 s lifetime, so they outlive the single frame.
        system.SetParticles(new[] { Vector3.right, Vector3.down }.Select(v => new ParticleSystem.Particle { velocity = v, lifetime = 5f }).ToArray(), 2);
        Engine.Step(0.02f);
        var particles = new ParticleSystem.Particle[2];
        system.GetParticles(particles);
        // The system is turned 90°, so the rightward velocity points up in world space and gives
        // -90°, while the downward one points right and gives 0°.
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
        // The object's name is the group name that the player reports.
        sound.name = "Zap";
        Transform a = new GameObject("A").transform, b = new GameObject("B").transform;
        sound.Play(a);
        sound.Play(b);
        // Each transform tracks its own group, so stopping on a leaves b still playing Zap.
        Assert.Equal(new[] { "Zap" }, MasterAudio.GroupsPlayingOn(a));
        sound.Stop(a);
        Assert.Empty(MasterAudio.GroupsPlayingOn(a));
        Assert.Equal(new[] { "Zap" }, MasterAudio.GroupsPlayingOn(b));
    }

    [Fact]
    public void PlaylistOverridesPlayTheHighestPriorityPlaylistWhileEnabledAndStopItWithoutOne()
    {
        var calm = ScriptableObject.CreateInstance<SoundtrackObject>();
        var boss = ScriptableObject.CreateInstance<SoundtrackObject>();
        calm.name = "Calm";
        boss.name = "Boss";
        // The priorities are 1 and 5, and the higher one decides the playlist while it is enabled.
        var low = Build<DefaultPlaylistOverride>(null, "Soundtrack", calm, "priority", 1f);
        var high = Build<DefaultPlaylistOverride>(null, "Soundtrack", boss, "priority", 5f);
        Engine.Run(2, 0.02f);
        Assert.Equal("Boss", MasterAudio.PlaylistPlaying);
        // Disabling the higher override falls back to the lower one on the next frame, and
        // re-enabling it restores it.
        high.enabled = false;
        Engine.Step(0.02f);
        Assert.Equal("Calm", MasterAudio.PlaylistPlaying);
        high.enabled = true;
        Engine.Step(0.02f);
        Assert.Equal("Boss", MasterAudio.PlaylistPlaying);
        // Object.Destroy takes effect at the end of the frame, so two frames run before the check
        // that nothing is playing once no override is left.
        Object.Destroy(high.gameObject);
        low.enabled = false;
        Engine.Run(2, 0.02f);
        Assert.Null(MasterAudio.PlaylistPlaying);
    }
}
