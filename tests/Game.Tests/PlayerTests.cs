/*
 * Covers the player ball spawned from the player prefab: touch flings and their sound groups, the
 * drag's line, facing and time dilation, the procedural, action-driven and teleport fling
 * handlers, queued impulses and position locks, ground detection and art driven by player events.
 * Touch and Drag feed screen-space touches computed from world points through the main camera.
 * Build creates components inactive so their fields are set before they wake. UseFling swaps the
 * player's handler and aim while it is disabled. Most tests start from FloatingPlayer, whose zero
 * gravity scale means any velocity comes from the code under test.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using After = FlingHandlerConfig.AfterChargeBehaviour;

/// <summary>
/// The player ball from "Prefabs/PlayerBody": its touch fling, the drag's presentation and time
/// dilation, the automatic fling handlers, its physics queue and its art.
/// </summary>
public class PlayerTests : SceneTest
{
    /// <summary>
    /// Frame time in seconds; 50 steps make one second.
    /// </summary>
    const float Dt = 0.02f;

    static void Touch(Vector3 world, TouchPhase phase)
    {
        // The world point goes through Camera.main, so a main camera must already exist in the
        // scene.
        Input.SetTouches(new Touch { position = Camera.main.WorldToScreenPoint(world), phase = phase });
    }

    /// <summary>A finger down at from (world), moved to to, held for the seconds in all, then lifted.</summary>
    static void Drag(Vector3 from, Vector3 to, float seconds)
    {
        // The Began frame plus round(seconds / Dt) - 1 moved frames makes the finger's time down
        // equal to seconds. For example, 0.5 s gives 1 + 24 frames, and the Ended frame follows.
        Touch(from, TouchPhase.Began);
        Engine.Step(Dt);
        Touch(to, TouchPhase.Moved);
        Engine.Run(Mathf.RoundToInt(seconds / Dt) - 1, Dt);
        Touch(to, TouchPhase.Ended);
        Engine.Step(Dt);
    }

    /// <summary>A component on a new object, its fields set before it wakes, as a scene's are.</summary>
    static T Build<T>(Transform parent, System.Action<T> setup) where T : Component
    {
        var go = new GameObject(typeof(T).Name);
        // The object is inactive while setup runs, so Awake and OnEnable see the fields setup
        // assigned.
        go.SetActive(false);
        // With worldPositionStays false the object keeps its local pose under the parent. A null
        // parent leaves it at the scene root.
        go.transform.SetParent(parent, false);
        var component = go.AddComponent<T>();
        setup(component);
        go.SetActive(true);
        return component;
    }

    /// <summary>A player floating at rest.</summary>
    static PlayerBehaviour FloatingPlayer()
    {
        var player = SpawnPlayer(Vector3.zero);
        // With gravity scale 0 the ball stays at rest until something pushes it.
        player.rigidbody2D.gravityScale = 0f;
        return player;
    }

    /// <summary>The player's fling handler and aim swapped for others, as a scene may wire them.</summary>
    static void UseFling(PlayerBehaviour player, MonoBehaviour handler, Vector3 aim)
    {
        // The aim comes from the angle object's z rotation. For example, (0, 0, 90) aims up and
        // (0, 0, 180) aims left.
        var angle = Build<ProceduralFlingAngle>(null, a => a.transform.rotation = Quaternion.Euler(aim));
        // The handler and the private angle source change only while the player is disabled,
        // following the same set-before-enable order as Build.
        player.enabled = false;
        player.FlingHandler = handler;
        ((IAngleSourceContainer)Get(player, "flingAngle")).Result = angle;
        player.enabled = true;
    }

    /// <summary>A bumper's push at a contact point, as PhysicsBumper hands it to the player.</summary>
    static void Bump(PlayerBehaviour player, Vector2 at, Vector2 impulse)
    {
        // One contact at `at`, on the player's own body, as a bumper's collision would report it.
        var contact = new Collision2D { rigidbody = player.rigidbody2D, contacts = new[] { new ContactPoint2D { point = at } } };
        player.BumpAtPosition(null, new BumperResult(new PhysicsZoneCollisionEventInfo(contact, player), impulse));
    }

    static TimeDilationConfig Dilation(float timeScale, float smoothTime)
    {
        var config = ScriptableObject.CreateInstance<TimeDilationConfig>();
        config.TimeScale = timeScale;
        // The first argument is the smoothing time used to ease toward TimeScale.
        config.Dilation = new CameraConfigDimension(smoothTime, 0f);
        return config;
    }

    [Fact]
    public void ADragFromTheBallFlingsItAwayFromTheFingerByItsChargeKeepingAlignedVelocity()
    {
        var player = FloatingPlayer();
        var body = player.rigidbody2D;
        // With no can-fling handle yet, this drag must not move the ball. The next drag, with the
        // handle, starts 1.5 units off the ball and must not move it either.
        Drag(Vector3.zero, Vector3.down, 0.5f);
        var canFling = player.RequestCanFlingHandle();
        Drag(new Vector3(1.5f, 0f), Vector3.down, 0.5f);
        Assert.Equal(Vector2.zero, body.velocity);

        body.velocity = new Vector2(0f, 2f);
        // A three-unit drag straight down adds 100 upward and keeps the existing upward 2, so y =
        // 102 and x stays 0. The spin is checked as about 100 / inertia, converted to degrees.
        Drag(Vector3.zero, Vector3.down * 3f, 0.5f);
        Assert.Equal(0f, body.velocity.x, 0.01f);
        Assert.Equal(100f + 2f, body.velocity.y, 0.1f);
        Assert.Equal(100f / body.inertia * Mathf.Rad2Deg, body.angularVelocity, 50f);
        Assert.Equal(0f, body.rotation, 0.01f);
        Assert.Equal(new[] { "FlingCharge", "NormalFling" }, MasterAudio.GroupsPlayingOn(player.transform));

        canFling.DestroyHandle();
        // With the handle gone, the unlimited-fling cheat is the only thing that lets the next
        // drag fling.
        Singleton<GameController>.Instance.DebugManager.UnlimitedFling();
        body.velocity = Vector2.zero;
        // Dragging left for 1.2 s, or 60 frames, must fling right at 120, spin negative and play
        // PerfectFling.
        Drag(player.Position, player.Position + Vector3.left, 1.2f);
        Assert.Equal(120f, body.velocity.x, 0.01f);
        Assert.True(body.angularVelocity < 0f);
        Assert.Contains("PerfectFling", MasterAudio.GroupsPlayingOn(player.transform));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ADragShowsItsLineAndFacingAndSlowsTimeUntilTheFlingSnapsTimeBack()
    {
        var player = FloatingPlayer();
        player.RequestCanFlingHandle();
        var animator = Make<Animator>();
        var art = player.GetComponentInChildren<PlayerArtRoot>().transform;
        var shown = Build<EnergyBallFlingRenderer>(art, r =>
        {
            r.Handler.Result = (IParameterizedFlingHandler)player.FlingHandler;
            r.LineRenderer = Make<LineRenderer>("Line", art);
            r.FaceFling = new GameObject("Face");
            r.IsDragging = new AnimParameterSelector { Parent = animator, Name = "Dragging" };
        });
        // The scale eases linearly from 1 at the drag start to 0.25 at 0.5 s. After 31 frames,
        // 0.62 s, it must sit at 0.25.
        Build<FlingTimeScaler>(null, s => { s.FlingHandler = player.FlingHandler; s.TimeScale = AnimationCurve.Linear(0f, 1f, 0.5f, 0.25f); });

        Touch(Vector3.zero, TouchPhase.Began);
        Engine.Step(Dt);
        Touch(Vector3.down * 2f, TouchPhase.Moved);
        Engine.Run(30, Dt);
        // With the finger at y = -2, the line must run from (0, -1.5) to the finger, and the face
        // must turn to 90°, pointing up and away from it.
        Assert.True(shown.LineRenderer.GetPosition(0) == new Vector3(0f, -1.5f, 0f));
        Assert.True(shown.LineRenderer.GetPosition(1) == new Vector3(0f, -2f, 0f));
        Assert.Equal(90f, shown.FaceFling.transform.eulerAngles.z, 0.01f);
        Assert.True(animator.GetBool("Dragging") && shown.IsFlinging.IsEnabled);
        Assert.Equal(0.25f, Time.timeScale, 0.001f);

        // One frame after release, time is back to 1, the line has no points and both drag flags
        // are off.
        Touch(Vector3.down * 2f, TouchPhase.Ended);
        Engine.Step(Dt);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(0, shown.LineRenderer.positionCount);
        Assert.False(animator.GetBool("Dragging") || shown.IsFlinging.IsEnabled);
    }

    [Fact]
    public void TimeDilationOverrideHoldsItsScaleAndAFlingEasesBackToIt()
    {
        var player = FloatingPlayer();
        player.RequestCanFlingHandle();
        // JumpToOnStart sets the override's 0.5 immediately, without easing, so one frame is
        // enough for the first check.
        var hold = Build<TimeDilationOverride>(null, o => { o.HandleConfig = Dilation(0.5f, 0.2f); o.JumpToOnStart = true; });
        Build<FlingTimeScaler>(null, s =>
        {
            s.FlingHandler = player.FlingHandler;
            // A flat 0.2 curve with SnapOutOfFling off means that after release the scale eases
            // back from 0.2 with 0.3 s smoothing, instead of jumping.
            s.TimeScale = AnimationCurve.Linear(0f, 0.2f, 1f, 0.2f);
            s.SnapOutOfFling = false;
            Set(s, "Config", Dilation(1f, 0.3f));
        });
        Engine.Step(Dt);
        Assert.Equal(0.5f, Time.timeScale);

        Drag(Vector3.zero, Vector3.down, 1.5f);
        // Just after the drag ends, the scale is still close to the drag's 0.2. A hundred frames
        // later it has settled at the override's 0.5, and only after the override is disabled does
        // it return to 1.
        Assert.InRange(Time.timeScale, 0.2f, 0.25f);
        Engine.Run(100, Dt);
        Assert.Equal(0.5f, Time.timeScale);
        hold.enabled = false;
        Engine.Run(100, Dt);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void ProceduralFlingHandlerFlingsCancelsOrKeepsChargingAsAfterChargeSays()
    {
        var player = FloatingPlayer();
        var body = player.rigidbody2D;
        var config = ScriptableObject.CreateInstance<FlingHandlerConfig>();
        // The charge reaches 1 after 0.5 s, 25 frames. After 20 frames, 0.4 s, nothing has flung,
        // and after 30, 0.6 s, ForceFling has thrown the ball up at 120.
        config.ChargeCurve = AnimationCurve.Linear(0f, 0f, 0.5f, 1f);
        config.AfterCharge = After.ForceFling;
        var launcher = Build<ProceduralFlingHandler>(null, h => h.Config = config);
        UseFling(player, launcher, new Vector3(0f, 0f, 90f));
        player.RequestCanFlingHandle();
        Engine.Run(20, Dt);
        Assert.Equal(Vector2.zero, body.velocity);
        Engine.Run(10, Dt);
        Assert.Equal(120f, body.velocity.y, 0.01f);

        config.AfterCharge = After.ForceCancel;
        body.velocity = Vector2.zero;
        // Under ForceCancel, 60 frames must pass with no fling.
        Engine.Run(60, Dt);
        Assert.Equal(Vector2.zero, body.velocity);
        config.AfterCharge = After.KeepCharging;
        // Under KeepCharging, the drag holds at full charge without flinging until ReleaseTouch,
        // which must fling at 120 at once.
        Engine.Run(60, Dt);
        Assert.True(launcher.IsDragging && launcher.DraggedChargeAmount == 1f);
        Assert.Equal(Vector2.zero, body.velocity);
        launcher.ReleaseTouch();
        Assert.Equal(120f, body.velocity.y, 0.01f);
    }

    [Fact]
    public void AManualProceduralFlingHandlerChargesFromATouchAndDropsTheDragWhenFlingingIsDisabled()
    {
        var player = FloatingPlayer();
        var config = ScriptableObject.CreateInstance<FlingHandlerConfig>();
        config.ChargeCurve = AnimationCurve.Linear(0f, 0f, 0.5f, 1f);
        config.AfterCharge = After.KeepCharging;
        // With AutomaticDrag off, the handler waits for StartTouch instead of charging by itself.
        var launcher = Build<ProceduralFlingHandler>(null, h => { h.Config = config; h.AutomaticDrag = false; });
        UseFling(player, launcher, new Vector3(0f, 0f, 90f));
        player.RequestCanFlingHandle();
        Engine.Run(5, Dt);
        Assert.False(launcher.IsDragging);

        launcher.StartTouch();
        // 15 frames are 0.3 s, about 0.6 on the 0.5 s linear curve, above the 0.4 checked.
        Engine.Run(15, Dt);
        Assert.True(launcher.IsDragging && launcher.DraggedChargeAmount > 0.4f);
        // A disable-flinging handle must drop the drag within one frame.
        var disabled = player.CreateDisableFlingingHandle();
        Engine.Step(Dt);
        Assert.False(launcher.IsDragging);
        disabled.DestroyHandle();
        // Two frames after a new StartTouch the charge is about 2 × 0.02 / 0.5 = 0.08. That shows
        // the charge restarted from zero rather than resuming the earlier one.
        launcher.StartTouch();
        Engine.Run(2, Dt);
        Assert.InRange(launcher.DraggedChargeAmount, 0.01f, 0.1f);
    }

    [Fact]
    public void ProceduralFlingAngleSweepsItsAimAcrossItsRangeWhicheverWayItIsTurned()
    {
        foreach (var turn in new[] { 60f, -60f })
        {
            // A range of 30 sweeps ±15° around the object's turn. The 210 frames, 4.2 s, must
            // reach both ends, and the same holds for a negative turn.
            var aim = Build<ProceduralFlingAngle>(null, a => { a.transform.rotation = Quaternion.Euler(0f, 0f, turn); a.RandomAngleRange = 30f; });
            float min = float.MaxValue, max = float.MinValue;
            for (int i = 0; i < 210; i++)
            {
                Engine.Step(Dt);
                min = Mathf.Min(min, aim.Angle);
                max = Mathf.Max(max, aim.Angle);
            }
            Assert.Equal(turn - 15f, min, 0.5f);
            Assert.Equal(turn + 15f, max, 0.5f);
        }
    }

    [Fact]
    public void ReleaseOnActionFlingHandlerFlingsThePlayerOnAPositiveAction()
    {
        var player = FloatingPlayer();
        var trigger = Make<ActionDispatcher>();
        // An impulse of 50 with the aim at 180° must push the ball left to x = -50.
        var release = Build<ReleaseOnActionFlingHandler>(null, h => { h.Impulse = 50f; h.ListenTo.Add(new IActionDispatcherContainer { Result = trigger }); });
        UseFling(player, release, new Vector3(0f, 0f, 180f));
        Engine.Step(Dt);
        // A dispatch with the Default state must not fling. Only the plain dispatch that follows
        // must.
        trigger.Dispatch(trigger, ActionDispatcherState.Default);
        Assert.Equal(Vector2.zero, player.Velocity);
        trigger.Dispatch(trigger);
        Assert.Equal(-50f, player.Velocity.x, 0.01f);
    }

    [Fact]
    public void ProceduralFlingTeleportFlingsOnceWhenTheCameraReachedItsTargetAndTheLoadIsDone()
    {
        var player = FloatingPlayer();
        var camera = Singleton<GameController>.Instance.CameraManager.MainCamera;
        // The target at x = 300 keeps the camera travelling for more than 30 frames, so the first
        // check sees it still short of the target.
        Make<CameraTarget>().transform.position = new Vector3(300f, 4f, -10f);
        var teleport = Build<ProceduralFlingTeleport>(null, t => t.Config = ScriptableObject.CreateInstance<FlingHandlerConfig>());
        UseFling(player, teleport, Vector3.zero);
        Engine.Run(30, Dt);
        Assert.False(camera.CameraPositionMatchesTarget);
        Assert.Equal(Vector2.zero, player.Velocity);
        Assert.True(Engine.RunUntil(() => camera.CameraPositionMatchesTarget));
        // The additive load is held until AllowLoadCompletion, so the camera has arrived while the
        // load is still pending and the ball must still be at rest.
        var streaming = SuperInjector.AppContainer.Resolve<AsyncLoadManager>().TryLoadSceneAdditiveAsync("Next");
        Engine.Run(30, Dt);
        Assert.Equal(Vector2.zero, player.Velocity);
        streaming.AllowLoadCompletion = true;
        // Once the load may complete, the ball flings right at 120 with the aim at 0°. After its
        // velocity is cleared, it must not fling again in 100 frames.
        Assert.True(Engine.RunUntil(() => player.Velocity != Vector2.zero));
        Assert.Equal(120f, player.Velocity.x, 0.01f);
        player.rigidbody2D.velocity = Vector2.zero;
        Engine.Run(100, Dt);
        Assert.Equal(Vector2.zero, player.Velocity);
    }

    [Fact]
    public void QueuedImpulsesBumpsSpinScalingAndAlignmentLandOnTheNextStepAndATeleportDropsThem()
    {
        var player = FloatingPlayer();
        var body = player.rigidbody2D;
        body.velocity = new Vector2(4f, 0f);
        // Everything here is queued in the same frame. The test expects only the scaling to show
        // before the step, 4 × 0.5 = 2. After the step, x is 2 + 3 = 5, y is 1 and the rotation is
        // the 30° alignment plus one step of spin.
        Bump(player, new Vector2(-0.5f, 0f), new Vector2(0f, 2f));
        player.ApplySpin(2f);
        player.ScaleVelocity(0.5f);
        player.AlignTo(30f);
        player.ApplyImpulse(new Vector2(3f, 0f));
        Assert.Equal(4f * 0.5f, body.velocity.x, 0.001f);
        Engine.Step(Dt);
        Assert.Equal(2f + 3f, body.velocity.x, 0.001f);
        Assert.Equal(1f, body.velocity.y, 0.001f);
        Assert.Equal((1f - 0.5f) / body.inertia * Mathf.Rad2Deg, body.angularVelocity, 1f);
        Assert.Equal(30f + body.angularVelocity * Dt, body.rotation, 0.01f);

        player.ApplySpin(5f);
        // The spin queued just before the teleport must be dropped, so the angular velocity stays
        // at its earlier value. The collider is a trigger only for the teleport frame.
        player.TeleportTo(new Vector3(4f, 2f, 0f));
        Engine.Step(Dt);
        Assert.True(player.collider2D.isTrigger && player.Position == new Vector3(4f, 2f, 0f));
        Assert.Equal((1f - 0.5f) / body.inertia * Mathf.Rad2Deg, body.angularVelocity, 1f);
        body.velocity = Vector2.one;
        Engine.Step(Dt);
        Assert.False(player.collider2D.isTrigger);
        Assert.Equal(Vector2.zero, body.velocity);
    }

    [Fact]
    public void APositionLockHoldsTheBallAgainstGravityAndLetsGoForAnImpulseInTheSameFrame()
    {
        var player = SpawnPlayer(Vector3.zero);
        var body = player.rigidbody2D;
        var hold = player.createPositionLockHandle(new Vector3(2f, 3f, 0f));
        // The lock at (2, 3) must hold the ball against gravity and against an upward impulse for
        // 20 frames, keep its velocity at zero and keep the collider a trigger with overrides
        // present.
        Engine.Run(10, Dt);
        player.ApplyImpulse(Vector2.up);
        Engine.Run(10, Dt);
        Assert.True(player.Position == new Vector3(2f, 3f, 0f));
        Assert.Equal(Vector2.zero, body.velocity);
        Assert.True(player.collider2D.isTrigger && player.AreControlOverridesPresent);

        // The cannon's eject: the lock is let go and the fling impulse applied in one frame.
        hold.DestroyHandle();
        player.ApplyImpulse(new Vector2(6f, 0f));
        Engine.Step(Dt);
        Assert.Equal(6f, body.velocity.x, 0.001f);
        Assert.False(player.collider2D.isTrigger);

        var antiGravity = player.CreateAntiGravityHandle();
        Engine.Run(10, Dt);
        // The eject frame left one step of gravity, g × Dt, in y. The anti-gravity handle holds it
        // there for 10 frames, and after release 10 more frames bring it to 11 × g × Dt.
        Assert.Equal(Physics2D.gravity.y * Dt, body.velocity.y, 0.0001f);
        antiGravity.DestroyHandle();
        Engine.Run(10, Dt);
        Assert.Equal(Physics2D.gravity.y * Dt * 11f, body.velocity.y, 0.001f);
    }

    [Fact]
    public void OnlyContactsWithin45DegreesOfUpCountAsGround()
    {
        var player = FloatingPlayer();
        // The floor sits below the ball and the wall beside it, both 0.6 units off its center.
        // Only the floor's upward contact must count as ground.
        var floor = Build<BoxCollider2D>(null, b => { b.size = new Vector2(4f, 0.5f); b.transform.position = Vector3.down * 0.6f; });
        Build<BoxCollider2D>(null, b => { b.size = new Vector2(0.5f, 4f); b.transform.position = Vector3.right * 0.6f; });
        Engine.Step(Dt);
        Assert.Equal(new[] { floor }, (List<Collider2D>)Get(player, "groundCollisions"));

        // Moving the floor away must empty the list on the next step.
        floor.transform.position = Vector3.down * 5f;
        Engine.Step(Dt);
        Assert.Empty((List<Collider2D>)Get(player, "groundCollisions"));
    }

    [Fact]
    public void RendererIPlayerDrivesItsAnimatorFromThePlayersEvents()
    {
        var player = FloatingPlayer();
        var animator = Make<Animator>();
        var names = new[] { "OnHarmed", "IsCharging", "OnCannoned", "OnBumperHit", "OnFlingRelease", "IsFlinging" };
        Build<RendererIPlayer>(player.GetComponentInChildren<PlayerArtRoot>().transform, r =>
        {
            // Each selector field on the renderer is named after the animator parameter it drives,
            // so the same string fills both the field lookup and the parameter name.
            foreach (var name in names) Set(Get(r, name), "Parent", animator);
            foreach (var name in names) Set(Get(r, name), "Name", name);
        });
        player.DoHarm();
        player.CallExcited();
        Bump(player, Vector2.zero, Vector2.zero);
        var charging = player.createIsChargingHandle();
        player.RequestCanFlingHandle();
        Touch(Vector3.zero, TouchPhase.Began);
        Engine.Run(3, Dt);
        // After harm, CallExcited, a bump, a charging handle and a touch down, every flag except
        // OnFlingRelease must be set.
        Assert.Equal(new[] { true, true, true, true, false, true }, System.Array.ConvertAll(names, animator.GetBool));

        charging.DestroyHandle();
        Touch(Vector3.down, TouchPhase.Ended);
        Engine.Run(2, Dt);
        // After the charging handle is destroyed and the finger lifts, IsCharging and IsFlinging
        // must clear and OnFlingRelease must be set, while the other three remain true.
        Assert.Equal(new[] { true, false, true, true, true, false }, System.Array.ConvertAll(names, animator.GetBool));
    }

    [Fact]
    public void ArtUnderThePlayerHidesWhileHiddenAndItsTrailLengthensWithSpeed()
    {
        var player = FloatingPlayer();
        var art = player.GetComponentInChildren<PlayerArtRoot>().transform;
        var sprite = Build<SpriteRenderer>(art, s => s.gameObject.AddComponent<DisableRendererWhenPlayerHidden>());
        var trail = Build<CurvySplineTrail>(art, t =>
        {
            t.MaxDistance = 10f;
            // A linear 0-to-1 curve with 0.1 s smoothing. At rest the trail length starts at 0. At
            // a speed of 50, after 50 frames, it settles at 5, half of the configured 10.
            var control = t.gameObject.AddComponent<TrailRenderControl>();
            control.MagRelation = AnimationCurve.Linear(0f, 0f, 1f, 1f);
            Set(control, "Smoothing", new CameraConfigDimension(0.1f, Mathf.Infinity));
        });
        // The hide handle must disable the sprite on the next step, and destroying the handle must
        // enable it again.
        var hide = player.createHidePlayerHandle();
        Engine.Step(Dt);
        Assert.False(sprite.enabled);
        hide.DestroyHandle();
        Engine.Step(Dt);
        Assert.True(sprite.enabled);

        Assert.Equal(0f, trail.MaxDistance, 0.01f);
        player.rigidbody2D.velocity = new Vector2(50f, 0f);
        Engine.Run(50, Dt);
        Assert.Equal(5f, trail.MaxDistance, 0.01f);
    }
}
