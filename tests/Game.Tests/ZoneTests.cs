/*
 * Physics tests for zones, sensors and moving bodies, built on ZoneTest. The base class turns
 * gravity off, spawns the player prefab with a set position and velocity, builds square collider
 * zones and constant vector fields, and moves a player far away to make it leave a zone. Each test
 * sets up a zone, runs 0.02-second frames and compares velocities, positions or animator values
 * against numbers worked out from Dt, with a tolerance of 1e-3. Several tests wire listeners on an
 * inactive object so that every field is set before it wakes.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The player from "Prefabs/PlayerBody" meets zones through PhysicsZoneHandler; no gravity.</summary>
public abstract class ZoneTest : SceneTest
{
    /// <summary>
    /// Every test steps frames of this length, and the expected values are multiples of it.
    /// </summary>
    protected const float Dt = 0.02f;

    /// <summary>
    /// With no gravity, a player's velocity changes only through the zone under test; the
    /// anti-gravity test sets gravity again itself.
    /// </summary>
    protected ZoneTest() { Physics2D.gravity = Vector2.zero; }

    protected static PlayerBehaviour Player(float x, float y, float vx = 0f, float vy = 0f)
    {
        var body = (GameObject)Object.Instantiate(Resources.Load("Prefabs/PlayerBody"), new Vector3(x, y, 0f), Quaternion.identity);
        // The velocity is set directly on the prefab's 2D rigidbody, so the player starts moving
        // in its first frame.
        body.rigidbody2D.velocity = new Vector2(vx, vy);
        return body.GetComponent<PlayerBehaviour>();
    }

    /// <summary>
    /// 500 units along x is outside every zone built here; the largest one, of size 100, reaches
    /// only to 50.
    /// </summary>
    protected static void Leave(Component player) { player.transform.position = new Vector3(500f, 0f, 0f); }

    protected static T Zone<T>(float size = 2f, bool solid = false) where T : Component
    {
        var box = new GameObject(typeof(T).Name).AddComponent<BoxCollider2D>();
        box.size = new Vector2(size, size);
        // A zone is a trigger unless it is solid, so bumpers and walls collide and the other zones
        // only detect overlap; the default size of 2 spans from -1 to 1 around the origin.
        box.isTrigger = !solid;
        return box.gameObject.AddComponent<T>();
    }

    protected static GameObject Asleep(string name)
    {
        var go = new GameObject(name);
        // The object starts inactive so components can be added and wired before they wake.
        go.SetActive(false);
        return go;
    }

    protected static IVectorFieldContainer Field(float x, float y)
    {
        var field = Make<ConstantVectorField>();
        field.Vector = new Vector2(x, y);
        return new IVectorFieldContainer { Result = field };
    }

    protected static CurvySpline Line(params float[] xs)
    {
        var spline = Make<CurvySpline>();
        // Every point lies on the x axis, so the spline is a straight line at y = 0.
        spline.Add(xs.Select(x => new Vector3(x, 0f, 0f)).ToArray());
        return spline;
    }

    protected static void Near(float expected, float actual) { Assert.InRange(actual, expected - 1e-3f, expected + 1e-3f); }

    /// <summary>
    /// The message shows both vectors when the check fails.
    /// </summary>
    protected static void Near(Vector2 expected, Vector2 actual) { Assert.True((expected - actual).magnitude < 1e-3f, expected + " != " + actual); }
}

public class BumperTests : ZoneTest
{
    [Fact]
    public void BumperKicksTowardItsTargetScalesSpeedAndHarms()
    {
        var bumper = Zone<PhysicsBumper>(solid: true);
        bumper.BumperInfo = ScriptableObject.CreateInstance<BumperData>();
        bumper.BumperInfo.randomAngleRange = 30f;
        bumper.BumperInfo.velocityScale = 0.5f;
        bumper.BumperInfo.DoHarm = true;
        bumper.TargetRatioCurve = AnimationCurve.Linear(0f, 1f, 1f, 1f);
        // Seen from the contact near (0, 1), the target (3, 1) lies straight to the right, so a
        // random range of 30 degrees leaves the impulse within 15 degrees of right; Vector2.Angle
        // is unsigned, so the check covers both sides.
        bumper.targetPosition = new Vector3(3f, 1f, 0f);
        var hit = Make<ActionConsumer>();
        bumper.OnPlayerHit.AddActionConsumer(hit);
        var player = Player(0f, 1.45f, 0f, -5f);
        int harmed = 0;
        BumperResult result = null;
        player.OnPlayerHarmed += (s, e) => harmed++;
        player.OnPlayerHitBumper += (s, r) => result = r;

        Engine.Run(2, Dt);
        Near(Vector2.up, result.BumperNormal);
        Assert.InRange(Vector2.Angle(Vector2.right, result.Impulse), 0f, 15.01f);
        // velocityScale 0.5 halves the incoming (0, -5) to (0, -2.5) before the impulse is added.
        Near(new Vector2(0f, -2.5f) + result.Impulse, player.Velocity);
        Assert.Equal(1, harmed);
        Assert.Equal(1, hit.ConsumePositiveActions());
    }

    [Fact]
    public void BumperHitsSpawnBecomePlayerActionsAndShowTheHitCount()
    {
        var bumper = Zone<PhysicsBumper>(solid: true);
        var go = Asleep("Listeners");
        var spawn = go.AddComponent<SpawnOnBump>();
        // The prefab is spawned at the hit point, expected at (0, 1) on the bumper's top face.
        spawn.Prefab = Engine.CreateAsset(() => new GameObject("Spark"));
        spawn.ListenTo.Result = bumper;
        var dispatcher = go.AddComponent<BumperPlayerActionDispatcher>();
        var apparator = go.AddComponent<BehaviourApparateBumper>();
        Set(dispatcher, "Bumper", bumper);
        Set(apparator, "Bumper", bumper);
        var animator = go.AddComponent<Animator>();
        go.AddComponent<RendererApparateBumper>().Apparator = apparator;
        go.GetComponent<RendererApparateBumper>().HitCounter = new AnimParameterSelector { Parent = animator, Name = "Hits" };
        // Activating the object wakes the spawner, the dispatcher and both apparators with their
        // bumper already set.
        go.SetActive(true);
        var actions = Make<PlayerActionConsumer>();
        dispatcher.AddPlayerActionConsumer(actions);
        var player = Player(0f, 1.45f);

        Engine.Run(2, Dt);
        Near(Vector2.up, GameObject.Find("Spark(Clone)").transform.position);
        var action = actions.ConsumableActions.Single();
        Assert.Same(player, action.Player);
        Assert.Same(bumper, action.Sender);
        // One hit raises the animator's "Hits" integer to 1.
        Assert.Equal(1, animator.GetInteger("Hits"));
    }
}

public class AccelerationTests : ZoneTest
{
    [Fact]
    public void AccelerationZoneSpeedsUpToItsMaximumWithoutTurning()
    {
        var zone = Zone<PhysicsAccelerationZone>(20f);
        zone.Force = 50f;
        zone.MaxVelocity = 3.5f;
        var player = Player(0f, 0f, 0.6f, 0.8f);

        Engine.Run(2, Dt);
        // The starting speed of 1 plus one frame of Force·Dt = 50·0.02 = 1 gives the speed of 2
        // expected after two frames.
        Near(2f, player.Velocity.magnitude);
        Engine.Run(5, Dt);
        // The speed stops at MaxVelocity 3.5 and the direction stays (0.6, 0.8).
        Near(new Vector2(0.6f, 0.8f) * 3.5f, player.Velocity);
    }

    [Fact]
    public void AccelerationFieldClosesTheGapWithinItsMaximumForce()
    {
        var field = Zone<PhysicsAccelerationField>(20f);
        // The target fields add up to (4, 0), and the maximum force field (30, 40) has magnitude
        // 50, so the velocity moves at most 50·0.02 = 1 per frame toward the target.
        Set(field, "TargetVelocityFields", new List<IVectorFieldContainer> { Field(3f, 0f), Field(1f, 0f) });
        Set(field, "MaxAppliedForceFields", new List<IVectorFieldContainer> { Field(30f, 40f) });
        var player = Player(0f, 0f);

        Engine.Run(2, Dt);
        Near(1f, player.Velocity.x);
        Engine.Run(5, Dt);
        // Five more frames could add up to 5, but the velocity stops at the target's 4.
        Near(4f, player.Velocity.x);
    }

    [Fact]
    public void ForceFieldAppliesTheSumOfItsFields()
    {
        var zone = Zone<PhysicsForceField>(20f);
        // The third container is empty, so only (5, 10) is applied.
        Set(zone, "VectorFields", new List<IVectorFieldContainer> { Field(5f, 0f), Field(0f, 10f), new IVectorFieldContainer() });
        var player = Player(0f, 0f);

        Engine.Run(11, Dt);
        // (1, 2) is ten frames of (5, 10)·0.02 within the eleven run.
        Near(new Vector2(1f, 2f), player.Velocity);
    }

    [Fact]
    public void AlongSplineZoneDrivesAlongTheSplineAndSteersBack()
    {
        var zone = Zone<PhysicsAccelerationAlongSplineZone>(20f);
        zone.Spline = Line(-10f, 10f);
        zone.Force = 50f;
        var player = Player(0f, 0.49f, -2f, 0.5f);

        Engine.Run(2, Dt);
        // Bidirectional: driven the way it goes; 0.5 off the line the steering is 75.
        Near(new Vector2(-3f, 0.5f - 75f * Dt), player.Velocity);

        // One way: a ball at rest is driven along the spline and one going back is braked.
        zone.Bidirectional = false;
        Leave(player);
        var resting = Player(0f, 0f);
        var backward = Player(2f, 0f, -2f, 0f);
        Engine.Run(2, Dt);
        // The spline runs from -10 to 10, so a ball at rest gains +1 along x; the ball moving at
        // -2 is slowed by 1, to -1.
        Near(new Vector2(1f, 0f), resting.Velocity);
        Near(new Vector2(-1f, 0f), backward.Velocity);
    }

    [Fact]
    public void TowardsSplineZoneAddsOnlyItsForceToTheSpeed()
    {
        var zone = Zone<PhysicsAccelerationTowardsSplineZone>(20f);
        zone.Spline = Line(-10f, 10f);
        zone.Force = 50f;
        zone.MaxVelocity = 3.5f;
        var player = Player(0f, 0f, 1f, 0f);

        Engine.Run(2, Dt);
        // One frame of 50·0.02 takes the speed from 1 to 2, and three more frames reach the
        // MaxVelocity of 3.5 and stop there.
        Near(2f, player.Velocity.x);
        Engine.Run(3, Dt);
        Near(3.5f, player.Velocity.x);
    }

    [Fact]
    public void AntiGravityZoneHoldsThePlayerUpUntilItLeaves()
    {
        Physics2D.gravity = new Vector2(0f, -10f);
        Zone<PhysicsAntiGravityZone>(4f);
        var player = Player(0f, 0f);

        Engine.Run(10, Dt);
        // Only a single frame of gravity, -10·0.02 = -0.2, shows in the velocity after ten frames
        // in the zone.
        Near(-10f * Dt, player.Velocity.y);
        Leave(player);
        Engine.Run(10, Dt);
        // Once the player has left, the anti-gravity override is released and ten frames of -0.2
        // each pull it below -1.5.
        Assert.False(((BooleanHandleManager)Get(player, "AntiGravityManager")).IsOverriden);
        Assert.True(player.Velocity.y < -1.5f);
        // ZoneTest has no Dispose check, so this test checks the caught exceptions itself.
        Assert.Empty(Engine.Exceptions);
    }
}

public class PassThruAndFlingZoneTests : ZoneTest
{
    [Fact]
    public void PassThruOpensOnlyFromItsNormalSideAndClosesBehind()
    {
        var edge = new GameObject("Edge").AddComponent<EdgeCollider2D>();
        // The edge is a horizontal line from x = -2 to 2 at y = 0.
        edge.points = new[] { new Vector2(-2f, 0f), new Vector2(2f, 0f) };
        edge.gameObject.AddComponent<PhysicsPassThru>();
        var below = Player(0f, -0.8f, 0f, 5f);
        Engine.Run(6, Dt);
        Assert.Equal(1, edge.GetComponent<PhysicsZoneHandler>().PlayersTouchingCount);
        // A player coming from below touches the edge, and the edge stays solid.
        Assert.False(edge.isTrigger);

        Leave(below);
        var above = Player(0f, 0.8f, 0f, -5f);
        Assert.True(Engine.RunUntil(() => edge.isTrigger, 10, Dt));
        // A player coming from above finds the edge open as a trigger, keeps its (0, -5) velocity,
        // and the edge closes again once the player is below it.
        Near(new Vector2(0f, -5f), above.Velocity);
        Assert.True(Engine.RunUntil(() => !edge.isTrigger, 20, Dt));
        Assert.True(above.transform.position.y < -0.5f);
    }

    [Fact]
    public void FlingZoneCountsFlingsAndRefillsOnComboRefresh()
    {
        var zone = Zone<PhysicsFlingZone>(100f);
        // With MaxFlings 1, a single fling uses up the zone's allowance until the combo refreshes
        // it.
        zone.MaxFlings = 1;
        var renderer = zone.gameObject.AddComponent<RendererPhysicsFlingZone>();
        renderer.FlingZone = zone;
        renderer.ControlRenderer = zone.gameObject.AddComponent<MeshRenderer>();
        renderer.EnabledMaterial = new Material();
        renderer.DisabledMaterial = new Material();
        var flings = Make<ActionConsumer>();
        zone.OnFling.AddActionConsumer(flings);
        var player = Player(0f, 0f);
        Engine.Run(2, Dt);
        Assert.True(player.IsAbleToFling);
        Assert.Same(renderer.EnabledMaterial, renderer.ControlRenderer.sharedMaterial);

        var handler = (EnergyBallFlingHandler)player.FlingHandler;
        // The handler's private drag fields are set by hand so that ReleaseDrag acts like the end
        // of a half-second drag.
        Set(handler, "isDragging", true);
        Set(handler, "timeDragging", 0.5f);
        handler.ReleaseDrag();
        Engine.Step(Dt);
        Assert.Equal(1, flings.ConsumePositiveActions());
        Assert.False(player.IsAbleToFling);
        // The renderer swaps to the disabled material once the flings are used up.
        Assert.Same(renderer.DisabledMaterial, renderer.ControlRenderer.sharedMaterial);
        GameController.Instance.ComboController.RefreshCombo();
        Assert.True(player.IsAbleToFling);
        Leave(player);
        Engine.Run(3, Dt);
        // Leaving the zone removes the ability to fling.
        Assert.False(player.IsAbleToFling);

        var gone = Player(0f, 0f);
        Engine.Run(2, Dt);
        // A player destroyed while inside the zone, followed by the zone being disabled, must not
        // cause a caught exception.
        Object.DestroyImmediate(gone.gameObject);
        zone.enabled = false;
        Assert.Empty(Engine.Exceptions);
    }
}

public class SensorTests : ZoneTest
{
    [Fact]
    public void ContactSensorsReportEnterAndExit()
    {
        var sensor = Zone<PhysicsPlayerContactSensor>();
        // The extra PhysicsContactSensor on the same collider gives a boolean that follows
        // contact, while the player sensor dispatches per-player actions.
        var contact = sensor.gameObject.AddComponent<PhysicsContactSensor>().PlayerIsInContact;
        var actions = Make<PlayerActionConsumer>();
        sensor.PlayerIsInContact.AddPlayerActionConsumer(actions);
        var player = Player(0f, 0f);
        Engine.Run(2, Dt);
        Assert.True(contact.IsEnabled);
        Leave(player);
        Engine.Run(3, Dt);
        Assert.False(contact.IsEnabled);

        var events = actions.ConsumableActions.ToList();
        // Entering gives one positive action and leaving gives one non-positive action, both
        // carrying the same player.
        Assert.Equal(new[] { true, false }, events.Select(e => e.State.IsPositive));
        Assert.All(events, e => Assert.Same(player, e.Player));
    }

    [Fact]
    public void FilteredDispatcherPassesOnlyPermittedPlayers()
    {
        var sensor = Zone<PhysicsPlayerContactSensor>();
        var go = Asleep("Filtered");
        var filtered = go.AddComponent<FilteredPlayerActionDispatcher>();
        var source = new IPlayerActionDispatcherContainer { Result = sensor.PlayerIsInContact };
        Set(filtered, "ListenTo", new List<IPlayerActionDispatcherContainer> { source });
        filtered.Filter = new IPermissionFilterContainer { Result = Permit("Hero") };
        // The dispatcher wakes with its source and its filter already set.
        go.SetActive(true);
        var actions = Make<PlayerActionConsumer>();
        filtered.AddPlayerActionConsumer(actions);
        // Both players are inside the sensor, but only the one given the "Hero" class passes the
        // filter.
        Player(0f, 0.5f);
        var permitted = Player(0f, -0.5f);
        GiveClass(permitted, "Hero");

        Engine.Run(2, Dt);
        var action = actions.ConsumableActions.Single();
        Assert.Same(permitted, action.Player);
        // The forwarded action names the filtered dispatcher, not the sensor, as its dispatcher.
        Assert.Same(filtered, action.Dispatcher);
    }
}

public class BodyTests : ZoneTest
{
    [Fact]
    public void RigidBodyMoverDrivesItsBodyToItsPosePlusOffsets()
    {
        var parent = new GameObject("Parent").transform;
        parent.position = new Vector3(5f, 0f, 0f);
        var mover = Make<PhysicsRigidBodyMover>("Mover", parent);
        mover.transform.localPosition = new Vector3(1f, 0f, 0f);
        mover.rigidbody2D.isKinematic = true;
        mover.TranslationOffset = new Vector2(0f, 2f);
        mover.RotationOffset = 90f;

        Engine.Run(2, Dt);
        // Parent x 5 plus local x 1 gives a pose of (6, 0), and the (0, 2) offset moves the body
        // to (6, 2).
        Near(new Vector2(6f, 2f), mover.transform.position);
        Near(90f, mover.rigidbody2D.rotation);
        mover.TranslationOffset = new Vector2(0f, 2.5f);
        Engine.Step(Dt);
        // The 0.5 change in the offset is reached in one frame, so the velocity is 0.5 / 0.02 = 25
        // upward.
        Near(new Vector2(0f, 25f), mover.rigidbody2D.velocity);
        Near(new Vector2(6f, 2.5f), mover.transform.position);
    }

    [Fact]
    public void RotationControlClampsSpinAndSetsDragByItsCurve()
    {
        var control = Make<PhysicsRotationControl>();
        var body = control.gameObject.AddComponent<Rigidbody2D>();
        control.Damping = AnimationCurve.Linear(0f, 0f, 1f, 1f);
        control.MaxRot = 1000f;
        body.angularVelocity = -3000f;

        Engine.Step(Dt);
        Near(5f, body.angularDrag);
        // The spin of -3000 is clamped to -1000, and Box2D's angular damping then divides it by 1
        // + Dt·5 = 1.1, giving about -909.1.
        Near(-1000f / (1f + Dt * 5f), body.angularVelocity);
    }

    [Fact]
    public void RotateTowardsPlayerTurnsTowardTheMainPlayer()
    {
        var turret = Make<RotateTowardsPlayer>();
        turret.gameObject.AddComponent<Rigidbody2D>().isKinematic = true;
        Player(0f, 5f);
        // 150 frames give the turret three seconds to turn.
        Engine.Run(150, Dt);
        // The art faces down at 0 degrees, so a player straight above is at 360.
        Assert.InRange(Mathf.DeltaAngle(turret.rigidbody2D.rotation, 360f), -1f, 1f);
    }

    [Fact]
    public void RotateRingTurnsFromTheFrameAfterItsAction()
    {
        var source = Make<ActionDispatcher>();
        var go = Asleep("Ring");
        var ring = go.AddComponent<RotateRing>();
        Set(ring, "ListenTo", new List<IActionDispatcherContainer> { new IActionDispatcherContainer { Result = source } });
        ring.RotationRate = new Vector3(0f, 0f, 50f);
        go.SetActive(true);
        Engine.Run(2, Dt);
        // Before the action, the ring has not turned at all.
        Assert.Equal(0f, ring.transform.eulerAngles.z);

        source.Dispatch(source);
        Engine.Run(3, Dt);
        // Of the three frames after the dispatch, two turn the ring: 2·50·0.02 = 2 degrees.
        Near(2f * 50f * Dt, ring.transform.eulerAngles.z);
    }

    [Fact]
    public void AnimateCollisionAndAnimateByVelocityDriveTheirAnimators()
    {
        var wall = Zone<PhysicsAnimateCollision>(solid: true);
        wall.CollisionMax = 4f;
        wall.HasCollided = new AnimParameterSelector { Parent = wall.gameObject.AddComponent<Animator>(), Name = "Hit" };
        var slow = Player(0f, 1.45f, 0f, -3f);
        Engine.Run(2, Dt);
        // An impact speed of 3 stays under CollisionMax 4, so "Hit" stays false.
        Assert.False(wall.HasCollided.Parent.GetBool("Hit"));
        Leave(slow);

        var player = Player(0f, 1.45f, 3f, -4f);
        var art = Make<PhysicsAnimateByVelocity>("Art", player.transform);
        art.VelocityAnimationParameter = new AnimParameterSelector { Parent = art.gameObject.AddComponent<Animator>(), Name = "Speed" };
        Engine.Run(2, Dt);
        // The second player hits with a speed of |(3, -4)| = 5, which sets "Hit", and the velocity
        // animator on its art reads the same 5.
        Assert.True(wall.HasCollided.Parent.GetBool("Hit"));
        Near(5f, art.VelocityAnimationParameter.Parent.GetFloat("Speed"));
    }

    [Fact]
    public void BuoyWobblesItsSplineAfterThePlayerEntersThenSettles()
    {
        var buoy = Zone<BuoyController>(4f);
        buoy.Spline = Line(-1f, 0f, 1f);
        buoy.Damping = new CameraConfigDimension(0.05f, 100f);
        buoy.Viscosity = 10f;
        Player(0f, 3f, 0f, -40f);
        float most = 0f;
        for (int i = 0; i < 30; i++)
        {
            Engine.Step(Dt);
            // The largest vertical offset of any control point is tracked over the first 30 frames
            // after the fast fall into the zone.
            most = Mathf.Max(most, buoy.Spline.ControlPoints.Max(p => Mathf.Abs(p.Position.y)));
        }
        Assert.True(most > 0.2f);
        Engine.Run(150, Dt);
        // After 150 more frames, every control point has settled back to within 0.01 of y = 0.
        Assert.All(buoy.Spline.ControlPoints, p => Assert.InRange(p.Position.y, -0.01f, 0.01f));
    }
}
