/*
 * Tests of cannons and teleporters. Each test builds its objects with the helpers below, advances
 * the engine with Engine.Step, Run or RunUntil, and asserts on the player's position, velocity and
 * control overrides and on the cannon's state. Private serialized fields are reached by name
 * through Get and Set, and container fields are filled by setting their Result. Cannons are built
 * inactive so their generator, generator entry and handlers exist before the object activates. The
 * teleporter tests register a SceneEdge, build its two scene nodes, stream to one end and wait for
 * the objects they need to appear. Most tests end by checking that the engine recorded no
 * exceptions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Cannons and teleporters: a player seized, aimed and flung; holders, respawns, physics and scene-edge teleporters.
/// </summary>
public class CannonTests : SceneTest
{
    /// <summary>
    /// Wraps the dispatcher in a one-entry list whose container's Result is the dispatcher, the
    /// shape that ListenTo and ReleaseOverride take.
    /// </summary>
    static List<IActionDispatcherContainer> ListenTo(IActionDispatcher dispatcher)
    {
        return new List<IActionDispatcherContainer> { new IActionDispatcherContainer { Result = dispatcher } };
    }

    /// <summary>A client prefab whose fling handler flings with impulse 10 on the given action.</summary>
    static FlingClient ClientPrefab(ActionDispatcher fire, Action<FlingClient> setUp = null)
    {
        // The builder runs inside Engine.CreateAsset, and the component it returns is used as the
        // cannon's client prefab; the impulse of 10 is the speed the fling assertions expect.
        return Engine.CreateAsset(() =>
        {
            var go = new GameObject("Client");
            var handler = go.AddComponent<ReleaseOnActionFlingHandler>();
            handler.Impulse = 10f;
            handler.ListenTo = ListenTo(fire);
            var client = go.AddComponent<FlingClient>();
            ((IFlingHandlerContainer)Get(client, "flingHandler")).Result = handler;
            // setUp runs after the handler is attached, so it can change the client's own fields,
            // such as RetainVelocity or its angle source.
            if (setUp != null) setUp(client);
            return client;
        });
    }

    /// <summary>A generator entry as the inspector makes it, with an empty filter; a null generator leaves it empty.</summary>
    static object GeneratorInfo(CannonClientGenerator generator)
    {
        // The entry type is private and nested in Cannon, so it is found by name; if it is
        // renamed, GetNestedType gives null and CreateInstance throws.
        var info = Activator.CreateInstance(typeof(Cannon).GetNestedType("CannonClientGeneratorInfo", BindingFlags.NonPublic));
        Set(info, "Generator", generator);
        Set(info, "Filter", new IPermissionFilterContainer());
        return info;
    }

    /// <summary>A cannon with a trigger zone and one client generator, built inactive so setUp runs before Awake.</summary>
    static Cannon MakeCannon(FlingClient client, Vector3 at, Action<Cannon> setUp = null)
    {
        // Passing the collider type to the constructor adds the trigger circle together with the
        // object.
        var go = new GameObject("Cannon", typeof(CircleCollider2D));
        // While the object is inactive, the generator's prefab, the Generators entry and setUp's
        // changes can all be put in place before the cannon activates.
        go.SetActive(false);
        go.transform.position = at;
        go.GetComponent<CircleCollider2D>().isTrigger = true;
        go.AddComponent<CannonClientGenerator>().ClientPrefab = client;
        var cannon = go.AddComponent<Cannon>();
        ((IList)Get(cannon, "Generators")).Add(GeneratorInfo(go.GetComponent<CannonClientGenerator>()));
        if (setUp != null) setUp(cannon);
        go.SetActive(true);
        return cannon;
    }

    static ProceduralFlingAngle FixedAngle(float degrees)
    {
        var angle = Make<ProceduralFlingAngle>("Angle");
        angle.FixedAngle = true;
        // Rotating Vector3.right about z gives the unit vector at that angle: 90 gives (0, 1, 0),
        // straight up, and 30 gives about (0.866, 0.5, 0).
        angle.TargetPosition = Quaternion.Euler(0f, 0f, degrees) * Vector3.right;
        return angle;
    }

    /// <summary>An edge of the scene graph under "Data/SceneGraph"; the test sets its ends.</summary>
    static SceneEdge MakeEdge(string name, bool fade, bool bidirectional)
    {
        var edge = ScriptableObject.CreateInstance<SceneEdge>();
        edge.FadeToBlack = fade;
        edge.Bidirectional = bidirectional;
        // The edge is registered under the scene-graph path before its From and To are set, and
        // the test fills them in afterwards.
        Resources.Register("Data/SceneGraph/" + name, edge);
        return edge;
    }

    static T Zone<T>(Transform parent, Vector3 at) where T : Component
    {
        // The trigger circle is named after the component type and sits under the given parent.
        var zone = Make<CircleCollider2D>(typeof(T).Name, parent);
        zone.transform.position = at;
        zone.isTrigger = true;
        return zone.gameObject.AddComponent<T>();
    }

    static TeleporterSceneNodeGenerator Gate(Transform root, Vector3 at, SceneEdge edge)
    {
        var gate = Make<TeleporterSceneNodeGenerator>("Gate", root);
        gate.transform.position = at;
        gate.Edge = edge;
        return gate;
    }

    static SceneGraphManager Graph { get { return GameController.Instance.SceneGraphManager; } }

    [Fact]
    public void CannonSeizesAPlayerAimsAndFlingsItAlongItsAim()
    {
        var fire = Make<ActionDispatcher>("Fire");
        // The cannon sits at (2, 3) and aims at 90 degrees, so a fling with impulse 10 should go
        // straight up.
        var cannon = MakeCannon(ClientPrefab(fire), new Vector3(2f, 3f, 0f), c => ((IAngleSourceContainer)Get(c, "DefaultAngle")).Result = FixedAngle(90f));
        var entered = Make<ActionConsumer>();
        cannon.OnPlayerEnter.AddActionConsumer(entered);
        // The player starts 0.3 right of and 1.5 above the centre; once seized, it is snapped to
        // (2, 3).
        var player = MakePlayer(new Vector2(2.3f, 4.5f));

        // 30 steps of 0.02 give 0.6 s inside the cannon, yet the entry below is counted once.
        Engine.Run(30, 0.02f);
        Assert.Equal(new Vector2(2f, 3f), (Vector2)player.transform.position);
        Assert.True(player.AreControlOverridesPresent);
        Assert.True(player.HidePlayer.IsOverriden);
        Assert.True(cannon.PlayerInsideCannon.IsEnabled);
        Assert.Equal(1, entered.ConsumePositiveActions());
        Assert.Equal(90f, cannon.Angle, 3);

        // The fire dispatcher is what the client's ReleaseOnActionFlingHandler listens to.
        fire.Dispatch(fire);
        Engine.Run(2, 0.02f);
        Assert.False(cannon.PlayerInsideCannon.IsEnabled);
        Assert.False(player.HidePlayer.IsOverriden);
        // The check accepts 9 to 10 rather than exactly the impulse of 10, and x stays at 0
        // because the aim is 90 degrees.
        Assert.InRange(player.Velocity.y, 9f, 10f);
        Assert.Equal(0f, player.Velocity.x, 3);

        // A cannon that fires as the player enters, before a physics step, flings it from its centre.
        var fireAtOnce = Make<ActionDispatcher>("FireAtOnce");
        var atOnce = MakeCannon(ClientPrefab(fireAtOnce), new Vector3(20f, 3f, 0f));
        var onEnter = Make<ActionConsumer>();
        // The entry consumer dispatches fire as soon as it gets the entry action, so the shot
        // comes within the same step as the entry.
        onEnter.OnPendingActionsDelegate = () => fireAtOnce.Dispatch(fireAtOnce);
        atOnce.OnPlayerEnter.AddActionConsumer(onEnter);
        var second = MakePlayer(new Vector2(20.3f, 3.5f));
        // No DefaultAngle is set here, and the loop waits up to 60 steps for any positive x
        // velocity.
        Assert.True(Engine.RunUntil(() => second.Velocity.x > 0f, 60, 0.02f));
        // One step of travel is taken off to find where the fling began: with vx 10 and x 20.2,
        // 20.2 − 10 × 0.02 = 20, the cannon's centre and not the player's start at 20.3.
        Assert.Equal(20f, second.transform.position.x - second.Velocity.x * 0.02f, 2);
        Assert.Equal(3f, second.transform.position.y, 1);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void OmnidirectionalCannonFlingsAlongItsClientsAngleAtFlingTimeAndKeepsTheRetainedVelocity()
    {
        var fire = Make<ActionDispatcher>("Fire");
        var aim = FixedAngle(30f);
        var cannon = MakeCannon(ClientPrefab(fire, c =>
        {
            c.RetainVelocity = 1f;
            ((IAngleSourceContainer)Get(c, "AngleSource")).Result = aim;
        }), Vector3.zero, c => c.Omnidirectional = true);
        // The player starts 3 above the cannon at the origin and falls in.
        var player = MakePlayer(new Vector2(0f, 3f));
        Assert.True(Engine.RunUntil(() => cannon.PlayerInsideCannon.IsEnabled));
        // The extra step lets the cannon's Angle take the client's angle source, which is 30
        // degrees.
        Engine.Step(0.02f);
        Assert.Equal(30f, cannon.Angle, 3);

        // The aim changes after capture, so the 10 along x shows that the fling reads the angle
        // when it fires and not the 30 it showed before.
        aim.TargetPosition = Vector3.right;
        fire.Dispatch(fire);
        Engine.Run(2, 0.02f);
        Assert.Equal(10f, player.Velocity.x, 3);
        // A fling at 0 degrees adds nothing to y, so the negative y of −8 to −4 is the fall speed
        // kept by RetainVelocity 1.
        Assert.InRange(player.Velocity.y, -8f, -4f);
    }

    [Fact]
    public void ReleaseActionDropsThePlayerWhichIsNotRecapturedAndDestroyOnCannonFireFollowsTheEntry()
    {
        var release = Make<ActionDispatcher>("Release");
        // This client has no fling handler; only the ReleaseOverride dispatcher lets the player
        // go.
        var hold = Engine.CreateAsset(() => new GameObject("Hold").AddComponent<FlingClient>());
        var cannon = MakeCannon(hold, Vector3.zero, c => Set(c, "ReleaseOverride", ListenTo(release)));
        // The cork listens to the cannon's OnPlayerEnter and is destroyed by it.
        var cork = Build<DestroyOnCannonFire>(null, "ListenTo", ListenTo(cannon.OnPlayerEnter)).gameObject;
        var player = MakePlayer(new Vector2(0f, 1.5f));

        Assert.True(Engine.RunUntil(() => cannon.PlayerInsideCannon.IsEnabled));
        // Object's bool conversion is true while the object is still alive.
        Assert.True(cork);
        Engine.Step(0.02f);
        Assert.False(cork);

        release.Dispatch(release);
        // The release is handled on the next step, so the control overrides are still in place
        // right after the dispatch.
        Assert.True(player.AreControlOverridesPresent);
        Engine.Step(0.02f);
        Assert.False(player.AreControlOverridesPresent);
        // In 0.8 s the player falls from about 0 to below −2 through the cannon without being
        // seized again.
        Engine.Run(40, 0.02f);
        Assert.True(player.transform.position.y < -2f);
        Assert.False(cannon.PlayerInsideCannon.IsEnabled);
    }

    [Fact]
    public void CannonRendererShowsTheChargeWhileVisibleAndFiresAsThePlayerLeaves()
    {
        var fire = Make<ActionDispatcher>("Fire");
        var art = Make<Animator>("Art");
        // The charging state starts at normalized time 0, so the later check of 1 to 1.05 shows
        // that the renderer drove it to a full charge.
        art.Play("Charging", 0, 0f);
        var cannon = MakeCannon(ClientPrefab(fire), Vector3.zero, c =>
        {
            c.gameObject.AddComponent<SpriteRenderer>();
            var view = c.gameObject.AddComponent<CannonRenderer>();
            view.ObserveCannon = c;
            view.ChargingStateHandle = new AnimStateHandle { Parent = art, StateName = "Charging" };
            view.ChargeAmount = new AnimParameterSelector { Parent = art, Name = "Charge" };
            view.OnFire = new AnimParameterSelector { Parent = art, Name = "Fire" };
        });
        MakePlayer(new Vector2(0f, 1.5f));
        Assert.True(Engine.RunUntil(() => cannon.PlayerInsideCannon.IsEnabled));
        Engine.Step(0.02f);
        Assert.Equal(1f, art.GetFloat("Charge"));
        Assert.InRange(art.GetCurrentAnimatorStateInfo(0).normalizedTime, 1f, 1.05f);

        // With its SpriteRenderer off, the cannon is not visible, so the renderer stops updating
        // the Charge parameter.
        cannon.GetComponent<SpriteRenderer>().enabled = false;
        Engine.Step(0.02f);
        fire.Dispatch(fire);
        Engine.Run(2, 0.02f);
        Assert.True(art.GetBool("Fire"));
        // The cannon's charge resets to 0 after firing while the hidden renderer leaves Charge at
        // 1, but it still sets Fire.
        Assert.Equal(0f, cannon.CurrentFlingCharge);
        Assert.Equal(1f, art.GetFloat("Charge"));
    }

    [Fact]
    public void RespawnThroughACannonReplacesTheMainPlayerWithOneHeldThere()
    {
        var hero = ChooseClass();
        var cannon = MakeCannon(ClientPrefab(Make<ActionDispatcher>()), new Vector3(5f, 0f, 0f));
        var old = MakePlayer(new Vector2(-5f, 0f));
        var states = GameController.Instance.PlayerStateManager;
        Assert.Same(old, states.MainPlayer);

        // Respawning through the cannon replaces the existing main player and places the new one
        // inside the cannon at (5, 0).
        states.RespawnCharacterAsClass(hero, cannon);
        Engine.Run(2, 0.02f);
        var player = (PlayerBehaviour)states.MainPlayer;
        // Old converts to false once the replaced player has been destroyed.
        Assert.False(old);
        Assert.Equal(new Vector2(5f, 0f), (Vector2)player.transform.position);
        Assert.True(cannon.PlayerInsideCannon.IsEnabled);
        Assert.Same(hero, player.GetComponent<CharacterGameInterface>().Class);
        // Exactly one child under the art root shows that the class's art was added once.
        Assert.Equal(1, player.GetComponentInChildren<PlayerArtRoot>().transform.childCount);
    }

    [Fact]
    public void PlayerHolderBehindACannonSeizesAndDestroysThePlayer()
    {
        var holder = Make<IPlayerHolder>("Holder");
        // With no client prefab, the holder is the generator's contact receiver and takes the
        // player instead.
        var cannon = MakeCannon(null, Vector3.zero, c => c.GetComponent<CannonClientGenerator>().OnContactReceiver = holder);
        var entered = Make<ActionConsumer>();
        cannon.OnPlayerEnter.AddActionConsumer(entered);
        var player = MakePlayer(new Vector2(0f, 1.5f));

        // Waits until the player object has been destroyed.
        Assert.True(Engine.RunUntil(() => !player));
        Assert.Equal(1, entered.ConsumePositiveActions());
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ACannonLetsGoOfAPlayerDestroyedInsideItAndPassesOverAnEmptyGeneratorEntry()
    {
        // The empty entry is placed at index 0, ahead of the real one, so the cannon has to pass
        // over it to reach a working generator.
        var cannon = MakeCannon(ClientPrefab(Make<ActionDispatcher>()), Vector3.zero, c => ((IList)Get(c, "Generators")).Insert(0, GeneratorInfo(null)));
        Engine.Step(0.02f);
        var player = MakePlayer(new Vector2(0f, 1.5f));
        Assert.True(Engine.RunUntil(() => cannon.PlayerInsideCannon.IsEnabled));
        // The player is destroyed while held; afterwards the cannon must report itself empty and
        // keep no client.
        Object.Destroy(player.gameObject);
        Engine.Run(2, 0.02f);
        Assert.False(cannon.PlayerInsideCannon.IsEnabled);
        Assert.Null(cannon.GetComponentInChildren<FlingClient>());
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void PhysicsTeleporterLocksThePlayerAtItsPartnerActivatesItsNodeAndTheCameraJumps()
    {
        PhysicsTeleporter from = null, to = null;
        var world = MakeWorld("Pads");
        var edge = MakeEdge("PadEdge", false, true);
        // The node builders run while streaming, so from and to stay null until their nodes are
        // built.
        edge.From = MakeSceneNode("Here", world, root => from = Zone<PhysicsTeleporter>(root, Vector3.zero));
        edge.To = MakeSceneNode("There", world, root => to = Zone<PhysicsTeleporter>(root, new Vector3(40f, 0f, 0f)));
        StreamTo(edge.From);
        // Streams to From and waits until the far node's pad exists before the pads are linked
        // both ways.
        Assert.True(Engine.RunUntil(() => to != null));
        from.OtherTeleporter = to;
        to.OtherTeleporter = from;
        var player = MakePlayer(new Vector2(0f, 2f));
        var camera = GameController.Instance.CameraManager.MainCamera;
        // The camera target follows the player 10 units back along z.
        Make<CameraTarget>(null, player.transform).transform.localPosition = new Vector3(0f, 0f, -10f);

        Assert.True(Engine.RunUntil(() => player.AreControlOverridesPresent));
        // The current node switches to To as soon as the player is locked, before it moves.
        Assert.Same(edge.To, Graph.GetCurrentNode);
        Assert.True(Engine.RunUntil(() => player.transform.position.x > 39f));
        Assert.False(player.AreControlOverridesPresent);
        // Within one unit of 40 right after arrival, the camera has jumped with the player rather
        // than following it over many frames.
        Assert.InRange(camera.transform.position.x, 39f, 41f);
        Engine.Run(30, 0.02f);
        // After 30 more steps the player is still at the partner pad's centre, x 40.
        Assert.Equal(40f, player.transform.position.x, 3);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void SceneEdgeTeleportLinksItsEndsOneWayAndSendsThePlayerToTheFarCannon()
    {
        TeleporterSceneNodeGenerator near = null, far = null;
        var world = MakeWorld("Gates");
        // This edge has no fade and is not bidirectional, so only the near gate should link to the
        // far one.
        var edge = MakeEdge("GateEdge", false, false);
        edge.From = MakeSceneNode("Near", world, root => near = Gate(root, Vector3.zero, edge));
        edge.To = MakeSceneNode("Far", world, root => far = Gate(root, new Vector3(30f, 0f, 0f), edge));
        StreamTo(edge.From);
        // Waits until the far gate has built its cannon.
        Assert.True(Engine.RunUntil(() => far != null && far.GetComponentInChildren<Cannon>() != null));
        var farCannon = far.GetComponentInChildren<Cannon>();
        Assert.Same(farCannon, near.GetComponentInChildren<CannonClientGenerator>().OnContactReceiver);
        // A one-way edge gives the far gate's generator no receiver back.
        Assert.Null(far.GetComponentInChildren<CannonClientGenerator>().OnContactReceiver);

        var player = MakePlayer(new Vector2(0f, 1.5f));
        Assert.True(Engine.RunUntil(() => farCannon.PlayerInsideCannon.IsEnabled));
        Engine.Step(0.02f);
        // The player comes out at the far cannon, 30 units away.
        Assert.Equal(new Vector2(30f, 0f), (Vector2)player.transform.position);
        Assert.Same(edge.To, Graph.GetCurrentNode);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void FadeTeleportFadesOutMovesToTheFarNodeAndRespawnsThePlayerFromItsCannon()
    {
        // A class must be chosen for the fade respawn to create a new player.
        ChooseClass();
        TeleporterSceneNodeGenerator far = null;
        var world = MakeWorld("Fades");
        var edge = MakeEdge("FadeEdge", true, true);
        edge.From = MakeSceneNode("Dusk", world, root => Gate(root, Vector3.zero, edge));
        edge.To = MakeSceneNode("Dawn", world, root => far = Gate(root, new Vector3(30f, 0f, 0f), edge));
        StreamTo(edge.From);
        var states = GameController.Instance.PlayerStateManager;
        var player = MakePlayer(new Vector2(3f, 1.5f)); // onto the fader's way out, beside its arrival cannon

        // A PendingFadeRespawn appears once the player enters the fader, while the graph is still
        // on From.
        Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<PendingFadeRespawn>() != null));
        Assert.Same(edge.From, Graph.GetCurrentNode);
        // The old player is destroyed and a new main player is made after the move to the far
        // node.
        Assert.True(Engine.RunUntil(() => !player && states.MainPlayer != null));
        Assert.Same(edge.To, Graph.GetCurrentNode);
        Engine.Run(30, 0.02f);
        var arrived = (PlayerBehaviour)states.MainPlayer;
        var cannon = far.GetComponentInChildren<Cannon>();
        Assert.Equal((Vector2)cannon.transform.position, (Vector2)arrived.transform.position);
        Assert.True(cannon.PlayerInsideCannon.IsEnabled);
        var at = Camera.main.WorldToScreenPoint(cannon.transform.position); // a touch drags down from the ball: the cannon aims up
        // The touch begins on the cannon's screen point and moves 40 pixels down, and the empty
        // SetTouches call below ends it.
        Input.SetTouches(new Touch { phase = TouchPhase.Began, position = at });
        Engine.Step(0.02f);
        Input.SetTouches(new Touch { phase = TouchPhase.Moved, position = at - new Vector3(0f, 40f, 0f) });
        Engine.Run(5, 0.02f);
        Input.SetTouches();
        Assert.Equal(90f, cannon.Angle, 1);
        // The far gate's second cannon is 3 units right of the gate, matching the player's start 3
        // units right of the near gate.
        Assert.Equal(new Vector2(33f, 0f), (Vector2)far.GetComponentsInChildren<Cannon>()[1].transform.position);
        Assert.False(Singleton<FadeManager>.Instance.IsFaded);
        // The fade is cleared and no PendingFadeRespawn objects remain after the respawn.
        Assert.Empty(Object.FindObjectsOfType<PendingFadeRespawn>());
        Assert.Empty(Engine.Exceptions);
    }
}
