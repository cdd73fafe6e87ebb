/*
 * Exercises menu, screenshot, photo-booth and debug-tool components by building them in a scene,
 * pressing the Button that Wire hooks to their handler, and stepping the engine with Engine.Run
 * and Engine.Step at a fixed frame time. MenuTest holds the shared helpers. Wire adds the button,
 * Parameter pairs a new Animator with a parameter name so results can be read back through
 * GetBool, LogOf captures console output over some frames, and Asset registers a ScriptableObject
 * under a resource path for components that load by path. Objects whose fields must be set before
 * they wake are built inactive, filled in, and then activated.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>Menus, screenshots and debug tools, clicked through the Button wired to their handler.</summary>
public abstract class MenuTest : SceneTest
{
    /// <summary>
    /// Frame time in seconds, so 50 steps make one second of game time.
    /// </summary>
    protected const float Dt = 0.02f;

    /// <summary>A Button on the handler's object whose onClick calls the handler, as the menu wires it.</summary>
    protected static Button Wire(Component handler, UnityAction call)
    {
        // The button sits on the handler's own object, so a component that looks up its Button
        // there finds this one.
        var button = handler.gameObject.AddComponent<Button>();
        button.onClick.AddListener(call);
        return button;
    }

    protected static AnimParameterSelector Parameter(GameObject go, string name)
    {
        // Each call adds a fresh Animator to go, and the selector's Parent is that Animator, so a
        // test reads the flag back through Parent.GetBool(name).
        return new AnimParameterSelector { Parent = go.AddComponent<Animator>(), Name = name };
    }

    /// <summary>What the game logs while the frames run.</summary>
    protected static string LogOf(int frames)
    {
        var log = new StringWriter();
        // The current writer is kept so that the finally block can put it back even if a frame
        // throws; otherwise later output would keep going to this StringWriter.
        var console = System.Console.Out;
        System.Console.SetOut(log);
        try { Engine.Run(frames, Dt); } finally { System.Console.SetOut(console); }
        return log.ToString();
    }

    protected static T Asset<T>(string path) where T : ScriptableObject
    {
        var asset = ScriptableObject.CreateInstance<T>();
        // The asset is named after the last path segment, so "Data/CheckPoints/Start" gives
        // "Start". A path with no '/' makes LastIndexOf return -1, and the whole path becomes the
        // name.
        asset.name = path.Substring(path.LastIndexOf('/') + 1);
        // Registration under the full path lets the component under test find the asset by the
        // path it loads from.
        Resources.Register(path, asset);
        return asset;
    }
}

public class MenuTests : MenuTest
{
    [Fact]
    public void TitleOptionOpeningClosesTheOtherAndLeavesItselfOpen()
    {
        var a = Make<TitleOptions>("Options");
        var b = Make<TitleOptions>("Credits");
        a.OptionsMenu = Parameter(a.gameObject, "Open");
        a.OtherOption = b;
        b.OtherOption = a;
        // Each option is wired to its own Clicked, and each one's OtherOption points at the other,
        // so opening one can close its partner.
        var openA = Wire(a, a.Clicked);
        var openB = Wire(b, b.Clicked);

        // Opening A and then B checks that B's opening closes A, both its Opened state and the
        // "Open" flag on A's animator. The third click, on B again, closes B, leaving neither
        // open.
        openA.onClick.Invoke();
        openB.onClick.Invoke();
        Assert.True(b.Opened);
        Assert.False(a.Opened);
        Assert.False(a.OptionsMenu.Parent.GetBool("Open"));
        openB.onClick.Invoke();
        Assert.False(a.Opened || b.Opened);
    }

    [Fact]
    public void CreditsScrollUpOnlyWhileUntouchedAndTheScrollRectIsNearlyStill()
    {
        var rect = Make<ScrollRect>();
        var credits = Make<CreditsScroll>("Credits", rect.transform);
        credits.rect = rect;
        // Ten frames of 0.02 s is 0.2 s of untouched scrolling, after which the credits sit at y =
        // 8.
        Engine.Run(10, Dt);
        Assert.Equal(8f, credits.transform.position.y, 3);

        // A touch held for five frames, followed by a scroll velocity of 11, must each leave the
        // credits where they were, so y stays at 8.
        Input.SetTouches(new Touch { fingerId = 0, phase = TouchPhase.Began });
        Engine.Run(5, Dt);
        Input.SetTouches();
        rect.velocity = new Vector2(0f, 11f);
        Engine.Run(5, Dt);
        Assert.Equal(8f, credits.transform.position.y, 3);
    }

    [Fact]
    public void SpriteSwapShowsTheStoredMuteAndTogglesAndStoresIt()
    {
        // The stored mute is set before the component exists, so on enable it must show Clicked
        // for a muted track.
        PlayerPrefs.SetInt("MusicMute", 1);
        var go = new GameObject("Music");
        // The object stays inactive until every sprite, the image and the button are assigned, so
        // the component wakes with all of its fields set.
        go.SetActive(false);
        var swap = go.AddComponent<ClickedSpriteSwap>();
        swap.music = true;
        swap.ButtonImage = go.AddComponent<Image>();
        swap.Clicked = new Sprite();
        swap.Unclicked = new Sprite();
        swap.UnclickedOver = new Sprite();
        var button = Wire(swap, swap.OnClicked);
        swap.button = button;
        go.SetActive(true);
        Engine.Step(Dt);
        Assert.Same(swap.Clicked, swap.ButtonImage.sprite);

        // With music = true, one click turns MusicMute from 1 to 0, shows Unclicked and makes
        // UnclickedOver the pressed sprite, and it must not create a SoundMute key.
        button.onClick.Invoke();
        Assert.Same(swap.Unclicked, swap.ButtonImage.sprite);
        Assert.Same(swap.UnclickedOver, button.spriteState.pressedSprite);
        Assert.Equal(0, PlayerPrefs.GetInt("MusicMute"));
        Assert.False(PlayerPrefs.HasKey("SoundMute"));
    }

    [Fact]
    public void PlayVideoPlaysTheMovieInLandscapeAndRestoresTheScreen()
    {
        var video = Make<ClickPlayVideo>();
        // The click must start the movie and hold landscape with no sleep, and the following frame
        // must restore portrait and the system sleep setting.
        Wire(video, video.Click).onClick.Invoke();
        Assert.StartsWith("http://player.vimeo.com/", Handheld.LastMoviePlayed);
        Assert.Equal(ScreenOrientation.LandscapeLeft, Screen.orientation);
        Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
        Engine.Step(Dt);
        Assert.Equal(ScreenOrientation.Portrait, Screen.orientation);
        Assert.Equal(SleepTimeout.SystemSetting, Screen.sleepTimeout);
    }

    [Fact]
    public void FpsCounterShowsFramesPerSecondFromQuarterSecondReadings()
    {
        var counter = Make<FPSCounter>();
        counter.text = counter.gameObject.AddComponent<Text>();
        // Eight frames of 1/32 s fill exactly one quarter second, and the text still reads 0. The
        // ninth frame publishes the reading: 8 frames / 0.25 s = 32.
        Engine.Run(8, 1f / 32f);
        Assert.Equal("FPS :0", counter.text.text);
        Engine.Step(1f / 32f);
        Assert.Equal("FPS :32", counter.text.text);
    }

    [Fact]
    public void MapKeepsOneSelectionForTheLastTappedNodeAndDropsItOnDrag()
    {
        var root = new GameObject("Map");
        // The map root stays inactive while its scroll rect and both nodes are added, so the
        // manager wakes with all its children present.
        root.SetActive(false);
        var map = root.AddComponent<WorldMapNodeEventManager>();
        map.ScrollRect = root.AddComponent<MapScrollRect>();
        var nodes = new[] { "A", "B" }.Select(n => Make<WorldMapNodeController>(n, root.transform)).ToArray();
        foreach (var node in nodes) node.IsSelected = Parameter(node.gameObject, "Selected");
        root.SetActive(true);
        System.Func<int, bool> selected = i => nodes[i].IsSelected.Parent.GetBool("Selected");

        var taps = nodes.Select(n => Wire(n, n.Tap)).ToArray();
        // A is tapped, then B, then A's touch lifts. After the scroll event and a frame, only B
        // must still be selected, the last node tapped.
        taps[0].onClick.Invoke();
        taps[1].onClick.Invoke();
        nodes[0].Untap();
        map.ScrollRect.onValueChanged.Invoke(Vector2.one);
        Engine.Step(Dt);
        Assert.False(selected(0));
        Assert.True(selected(1));

        // A drag beginning, followed by a scroll change, clears the remaining selection on the
        // next frame.
        map.ScrollRect.OnBeginDrag(new PointerEventData(null));
        map.ScrollRect.onValueChanged.Invoke(Vector2.zero);
        Engine.Step(Dt);
        Assert.False(selected(1));
    }

    [Fact]
    public void DragListenerReportsEveryScrollWhileEnabled()
    {
        var rect = Make<ScrollRect>("Map");
        var listener = Make<DragListener>("Listener", rect.transform);
        int heard = 0;
        // Each scroll change while the listener is enabled raises OnBeginDragListener once. The
        // third change comes after disabling, so the count stays at 2.
        listener.OnBeginDragListener.AddListener(() => heard++);
        rect.onValueChanged.Invoke(Vector2.one);
        rect.onValueChanged.Invoke(Vector2.zero);
        listener.enabled = false;
        rect.onValueChanged.Invoke(Vector2.one);
        Assert.Equal(2, heard);
    }

    [Fact]
    public void HudStaysHiddenWhileAnyDisablerIsEnabled()
    {
        var hud = GameController.Instance.HudHandleManager.gameObject;
        var first = Make<DisableHudWhenActive>();
        var second = Make<DisableHudWhenActive>();
        // The HUD stays hidden with both disablers live. It is still hidden after the first is
        // disabled, and it shows only once the second object is deactivated. Disabling the
        // component and deactivating its object both count as switching it off.
        Assert.False(hud.activeSelf);
        first.enabled = false;
        Assert.False(hud.activeSelf);
        second.gameObject.SetActive(false);
        Assert.True(hud.activeSelf);
    }

    [Fact]
    public void CaptureButtonHidesCanvasesShowsTheLensSavesAndRestores()
    {
        var hud = Make<Canvas>("Hud");
        var kept = Make<Canvas>("Kept");
        kept.gameObject.AddComponent<DontHide>();
        var hidden = Make<Canvas>("Hidden");
        // This canvas was already inactive before the capture, so it must still be inactive after
        // the capture restores the others.
        hidden.gameObject.SetActive(false);
        var capture = Make<ScreenCaptureOnButton>("Camera");
        // Any earlier file is deleted first, so the File.Exists check proves that this click saved
        // it. File.Delete does not throw when the file is absent.
        var path = Path.Combine(Directory.GetCurrentDirectory(), "Screenshots", "SPIIIIN", "spinball.png");
        File.Delete(path);

        // During the click the HUD canvas is hidden, the DontHide canvas is kept and a PictureLens
        // instance is spawned. Two frames later the file exists, the HUD is back and the lens is
        // gone.
        Wire(capture, capture.Clicked).onClick.Invoke();
        Assert.False(hud.gameObject.activeSelf);
        Assert.True(kept.gameObject.activeSelf);
        Assert.NotNull(GameObject.Find("PictureLens(Clone)"));
        Engine.Run(2, Dt);
        Assert.True(File.Exists(path));
        Assert.True(hud.gameObject.activeSelf);
        Assert.False(hidden.gameObject.activeSelf);
        Assert.Null(GameObject.Find("PictureLens(Clone)"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void PhotoBoothSpawnsTheOtherCharactersAndTheCameraCanvasAndSignalsTheSavedCapture()
    {
        foreach (var id in new[] { "Ann", "Bo", "Cy" })
        {
            // Each character gets a class asset and a booth-art prefab whose instances are named
            // after it, so spawned copies can be found as "<id>Booth(Clone)".
            Asset<CharacterClass>("Data/CharacterClasses/" + id);
            Resources.RegisterPrefab("Characters/PhotoBoothArt/" + id, () => new GameObject(id + "Booth"));
        }
        // With "Bo" as the current class, only Ann and Cy should be spawned.
        PlayerProfileManager.Instance.Current.SetCurrentClass("Bo");
        var signal = Make<BooleanDispatcher>("Signal");
        var booth = new GameObject("Booth");
        // The booth is built inactive so that ListenTo and both player anchors are in place before
        // CreateScreenCapture wakes.
        booth.SetActive(false);
        var capture = booth.AddComponent<CreateScreenCapture>();
        Set(capture, "ListenTo", new IBooleanDispatcherContainer { Result = signal });
        capture.PlayerOne = new GameObject("One");
        capture.PlayerTwo = new GameObject("Two");
        // PlayerTwo at x = 3 is where the second spawned character must appear, while the first
        // stays at PlayerOne's origin.
        capture.PlayerTwo.transform.position = new Vector3(3f, 0f, 0f);
        booth.SetActive(true);
        var captured = Make<ActionConsumer>();
        capture.OnCapture.AddActionConsumer(captured);
        Engine.Step(Dt);

        // A true signal spawns Ann at PlayerOne and Cy at PlayerTwo, plus the camera canvas, and
        // leaves Bo out. A capture button pressed then must reach OnCapture exactly once.
        signal.SetEnabled(signal, true);
        Engine.Run(2, Dt);
        Assert.Equal(Vector3.zero, GameObject.Find("AnnBooth(Clone)").transform.position);
        Assert.Equal(3f, GameObject.Find("CyBooth(Clone)").transform.position.x);
        Assert.Null(GameObject.Find("BoBooth(Clone)"));
        Assert.NotNull(GameObject.Find("CameraCanvas(Clone)"));
        var button = Make<ScreenCaptureOnButton>();
        Wire(button, button.Clicked).onClick.Invoke();
        Engine.Run(2, Dt);
        Assert.Equal(1, captured.ConsumePositiveActions());

        // A false signal must remove every spawned booth object, and a new true signal must spawn
        // them again.
        signal.SetEnabled(signal, false);
        Engine.Run(2, Dt);
        Assert.Null(GameObject.Find("AnnBooth(Clone)"));
        Assert.Null(GameObject.Find("CyBooth(Clone)"));
        Assert.Null(GameObject.Find("CameraCanvas(Clone)"));

        signal.SetEnabled(signal, true);
        Engine.Run(2, Dt);
        Assert.NotNull(GameObject.Find("AnnBooth(Clone)"));

        // Once the booth is destroyed, a capture click must not log the save message or raise any
        // exception.
        Object.Destroy(booth);
        Engine.Step(Dt);
        button.Clicked();
        Assert.DoesNotContain("screenshot finished saving", LogOf(2));
        Assert.Empty(Engine.Exceptions);
    }
}

public class DebugToolTests : MenuTest
{
    public override void Dispose()
    {
        // The debug-build flag is reset before the base teardown, so a test that turned it on
        // cannot leak it into the next test.
        Engine.IsDebugBuild = false;
        base.Dispose();
    }

    [Fact]
    public void DebugToggleFlipsTheAnimatorFlagOnlyWithItsTools()
    {
        var toggle = Make<DebugToggle>();
        toggle.debugOn = Parameter(toggle.gameObject, "DebugOn");
        var button = Wire(toggle, toggle.Clicked);
        // Without debugTools the click must leave DebugOn false. Once tools are assigned, the
        // first click still leaves it false, and the second click sets it.
        button.onClick.Invoke();
        Assert.False(toggle.debugOn.Parent.GetBool("DebugOn"));
        toggle.debugTools = new GameObject("Tools");
        button.onClick.Invoke();
        Assert.False(toggle.debugOn.Parent.GetBool("DebugOn"));
        button.onClick.Invoke();
        Assert.True(toggle.debugOn.Parent.GetBool("DebugOn"));
    }

    [Fact]
    public void DebugCanvasPrefabsButtonsCallItsOwnToolsAndGiveChargeAddsToTheCombo()
    {
        // The prefab brings its own wired buttons, so the clicks below go through the wiring it
        // ships with, found by child path.
        var canvas = (GameObject)Object.Instantiate(Resources.Load("Prefabs/DebugCanvas"));
        canvas.transform.Find("DebugToggle").GetComponent<Button>().onClick.Invoke();
        Assert.True(canvas.GetComponent<Animator>().GetBool("DebugOn"));
        canvas.transform.Find("DebugTools/GiveCharge").GetComponent<Button>().onClick.Invoke();
        // One GiveCharge click must add 10 to the combo's total points.
        Assert.Equal(10, GameController.Instance.ComboController.CurrentResult.TotalPoints);
    }

    [Fact]
    public void InfiniteFlingsLetThePlayerFlingWithoutACanFlingHandle()
    {
        // Zero gravity keeps the ball under the finger, so the touch stays on it across frames.
        Physics2D.gravity = Vector2.zero;
        Assert.NotNull(GameController.Instance); // it brings the main camera
        var player = ((GameObject)Object.Instantiate(Resources.Load("Prefabs/PlayerBody"))).GetComponent<PlayerBehaviour>();
        var handler = (EnergyBallFlingHandler)player.FlingHandler;
        // Screen-space touch at the ball's projected position, moved down by the given number of
        // pixels.
        System.Action<TouchPhase, float> touch = (phase, down) => Input.SetTouches(new Touch { fingerId = 0, phase = phase,
            position = Camera.main.WorldToScreenPoint(player.transform.position) - new Vector3(0f, down, 0f) });
        // Without the cheat, a touch on the ball must not start a drag.
        touch(TouchPhase.Began, 0f);
        Engine.Run(3, Dt);
        Assert.False(handler.IsDragging);
        Input.SetTouches();
        Engine.Step(Dt);

        var cheat = Make<GiveInfinitFlingsOnClick>();
        // After the cheat, a touch moved 100 pixels below the ball and held for 20 frames must be
        // dragging. Releasing it must fling the ball upward, away from the finger.
        Wire(cheat, cheat.Clicked).onClick.Invoke();
        touch(TouchPhase.Began, 0f);
        Engine.Step(Dt);
        touch(TouchPhase.Moved, 100f);
        Engine.Run(20, Dt);
        Assert.True(handler.IsDragging);
        touch(TouchPhase.Ended, 100f);
        Engine.Run(2, Dt);
        Assert.True(player.rigidbody2D.velocity.y > 1f);
        Assert.False(player.IsAbleToFling);
    }

    [Fact]
    public void UnlockButtonsRecordCheckpointsCostumeSetsIntroAndGoldenTicket()
    {
        Asset<LevelCheckPoint>("Data/CheckPoints/Start");
        Asset<CostumeSet>("Data/CostumeSet/Hats");
        var profile = PlayerProfileManager.Instance.Current;
        var intro = Make<FinishIntro>();
        Wire(intro, intro.OnClick).onClick.Invoke();
        Assert.True(profile.HasSeenIntro);
        var levels = Make<FinishLevels>();
        Wire(levels, levels.Click).onClick.Invoke();
        Assert.True(profile.CheckWorldPurchaseRecorded("Any"));

        // Clearing the static instance makes the next Instance access build a fresh profile, so
        // the checks after UlockAll cannot pass on state left by FinishIntro.
        SetStatic(typeof(PlayerProfileManager), "instance", null);
        var all = Make<UlockAll>();
        Wire(all, all.Click).onClick.Invoke();
        // The profile is read again because the instance was replaced.
        profile = PlayerProfileManager.Instance.Current;
        Assert.True(profile.CheckCheckpoint("Start") && profile.CheckCostumeSet("Hats") && profile.HasSeenIntro);
    }

    [Fact]
    public void LoadingTestKeysHoldOneLoadingHandleThatBlocksUiInput()
    {
        var module = Make<StandaloneInputModule>("EventSystem");
        module.gameObject.AddComponent<EventSystem>();
        Make<TestForLoading>();
        // A is pressed twice and B once, each held for two frames. While A is held the input
        // module must be disabled, and while B is held it must stay enabled. This shows that
        // releasing A gives up the single loading handle each time.
        foreach (var key in new[] { KeyCode.A, KeyCode.A, KeyCode.B })
        {
            Input.SetKey(key, true);
            Engine.Run(2, Dt);
            Assert.Equal(key == KeyCode.A, !module.enabled);
            Input.SetKey(key, false);
            Engine.Step(Dt);
        }
    }

    [Fact]
    public void InspectorLogsItsColliderShapeCountEachFrame()
    {
        var inspector = Make<RigidBody2DInspector>();
        var edge = inspector.gameObject.AddComponent<EdgeCollider2D>();
        // Three points make two edges, so the logged shape count is 2.
        edge.points = new[] { Vector2.zero, Vector2.right, Vector2.one };
        inspector.Collider = edge;
        // Two frames log one line each. Carriage returns are removed so the comparison holds on
        // platforms that write "\r\n".
        Assert.Equal("2\n2\n", LogOf(2).Replace("\r", ""));
    }

    [Fact]
    public void DestroyIfReleaseKeepsItsObjectAcrossLoadsOnlyInDebugBuilds()
    {
        // This one is created while IsDebugBuild is still false, and the next one after it is set.
        var release = Make<DestroyIfRelease>("Release");
        Engine.IsDebugBuild = true;
        var debug = Make<DestroyIfRelease>("Debug");
        Application.LoadLevel("Next");
        Engine.Step(Dt);
        // Unity objects convert to false once destroyed, so this checks that the release object
        // was removed by the level load while the debug one survived.
        Assert.False(release.gameObject);
        Assert.True(debug.gameObject);
    }
}
