using System;
using System.Collections;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The prefabs the game loads by a fixed path, in their plainest working form: the objects and the
/// components and children that their users look up. They are registered when the engine starts;
/// their art is a blank placeholder.
/// </summary>
public static class GamePrefabs
{
	[RuntimeInitializeOnLoadMethod]
	static void Register()
	{
		Resources.RegisterPrefab("Prefabs/MasterAudioBase", () => new GameObject("MasterAudioBase", typeof(MasterAudio)));
		Resources.RegisterPrefab("Prefabs/MainCamera", MainCamera);
		Resources.RegisterPrefab("Prefabs/GameController", () => new GameObject("GameController", typeof(GameController)));
		Resources.RegisterPrefab("Prefabs/GameplayUI", () => new GameObject("GameplayUI", typeof(Canvas), typeof(HudHandleManager)));
		Resources.RegisterPrefab("Prefabs/PlayerBody", PlayerBody);
		Resources.RegisterPrefab("Prefabs/AlertBox", AlertBox);
		Resources.RegisterPrefab("Prefabs/AlertBoxButton", AlertBoxButton);
		Resources.RegisterPrefab("Prefabs/Teleport", () => Teleport("Teleport", typeof(TeleporterSceneNodeAssigner), "CannonClientGenerator"));
		Resources.RegisterPrefab("Prefabs/FadeTeleport", () => Teleport("FadeTeleport", typeof(TeleporterSceneNodeFader), "TeleportOut"));
		Resources.RegisterPrefab("Prefabs/CameraCanvas", () => new GameObject("CameraCanvas", typeof(Canvas)));
		Resources.RegisterPrefab("Prefabs/PictureLens", () => new GameObject("PictureLens", typeof(Canvas), typeof(Image)));
		Resources.RegisterPrefab("Prefabs/DebugCanvas", DebugCanvas);
	}

	static GameObject MainCamera()
	{
		var camera = new GameObject("MainCamera", typeof(Camera), typeof(CameraController));
		camera.tag = "MainCamera";
		camera.GetComponent<Camera>().orthographic = true;
		camera.transform.position = new Vector3(0f, 0f, -10f);
		return camera;
	}

	static GameObject PlayerBody()
	{
		var body = new GameObject("PlayerBody", typeof(Rigidbody2D), typeof(CircleCollider2D));
		var fling = body.AddComponent<EnergyBallFlingHandler>();
		var player = body.AddComponent<PlayerBehaviour>();
		player.FlingHandler = fling;
		((IAngleSourceContainer)Get(player, "flingAngle")).Result = fling;
		player.HidePlayer = Child<BooleanHandleManager>(body, "HidePlayer");
		player.IsCharging = Child<BooleanHandleManager>(body, "IsCharging");
		Set(player, "DisableFlinging", Child<BooleanHandleManager>(body, "DisableFlinging"));
		Set(player, "CanFling", Child<BooleanHandleManager>(body, "CanFling"));
		Set(player, "DisableControl", Child<BooleanHandleManager>(body, "DisableControl"));
		Set(player, "PositionLock", Child<PositionHandleManager>(body, "PositionLock"));
		player.PerfectFling = Sound("PerfectFling");
		player.NormalFling = Sound("NormalFling");
		player.FailedFling = Sound("FailedFling");
		player.FlingCharge = Sound("FlingCharge");
		Child<PlayerArtRoot>(body, "Art");
		return body;
	}

	static GameObject AlertBox()
	{
		var root = new GameObject("AlertBox", typeof(Canvas));
		var alert = root.AddComponent<AlertBox>();
		Set(alert, "TitleText", Child<Text>(root, "Title"));
		Set(alert, "MessageText", Child<Text>(root, "Message"));
		Set(alert, "CancelButtonContainer", new GameObject("CancelButtons").SetParentOf(root));
		Set(alert, "ExtraButtonContainer", new GameObject("ExtraButtons").SetParentOf(root));
		return root;
	}

	static GameObject AlertBoxButton()
	{
		var button = new GameObject("AlertBoxButton", typeof(Image), typeof(Button));
		Child<Text>(button, "Text");
		return button;
	}

	/// <summary>
	/// A scene-edge teleporter: a cannon that holds an arriving player for a touch fling, and whose
	/// client generator is the teleporter's end. The fader's end is a second cannon beside it, which
	/// holds the leaving player while the screen fades: a player arriving in the cannon of the end
	/// would set the fade off again at once. Both are children of the root, so the arrival cannon's
	/// aim does not move the way out.
	/// </summary>
	static GameObject Teleport(string name, Type teleporterType, string generatorField)
	{
		var root = new GameObject(name);
		bool fades = teleporterType == typeof(TeleporterSceneNodeFader);
		var cannon = Cannon(fades ? new GameObject("In").SetParentOf(root) : root, TouchClient());
		var end = cannon;
		if (fades)
		{
			end = Cannon(new GameObject("Out").SetParentOf(root), new GameObject("HoldClient").AddComponent<FlingClient>());
			end.transform.localPosition = new Vector3(3f, 0f, 0f);
		}
		var teleporter = root.AddComponent(teleporterType);
		Set(teleporter, "Cannon", cannon);
		Set(teleporter, generatorField, end.GetComponent<CannonClientGenerator>());
		return root;
	}

	/// <summary>
	/// A cannon with a trigger zone and one client generator, as the game's cannon prefabs hold it.
	/// </summary>
	public static Cannon Cannon(GameObject go, FlingClient client)
	{
		go.AddComponent<CircleCollider2D>().isTrigger = true;
		var generator = go.AddComponent<CannonClientGenerator>();
		generator.ClientPrefab = client;
		var cannon = go.AddComponent<Cannon>();
		var info = Activator.CreateInstance(typeof(Cannon).GetNestedType("CannonClientGeneratorInfo", BindingFlags.NonPublic));
		Set(info, "Generator", generator);
		Set(info, "Filter", new IPermissionFilterContainer());
		((IList)Get(cannon, "Generators")).Add(info);
		return cannon;
	}

	/// <summary>
	/// A cannon's client that the player flings by touch; built as an asset outside the scene.
	/// </summary>
	public static FlingClient TouchClient()
	{
		var go = new GameObject("TouchClient", typeof(CircleCollider2D));
		var handler = go.AddComponent<EnergyBallFlingHandler>();
		var client = go.AddComponent<FlingClient>();
		((IFlingHandlerContainer)Get(client, "flingHandler")).Result = handler;
		((IAngleSourceContainer)Get(client, "AngleSource")).Result = handler;
		return client;
	}

	/// <summary>
	/// The debug tools: a toggle whose button flips the DebugOn flag of the canvas's animator, which
	/// shows and hides the tools object, and in that object a button for each tool, wired to its
	/// click method; the loading test keys work on the canvas.
	/// </summary>
	static GameObject DebugCanvas()
	{
		var canvas = new GameObject("DebugCanvas", typeof(Canvas), typeof(Animator), typeof(TestForLoading));
		var toggle = Tool<DebugToggle>(canvas, "DebugToggle", t => t.Clicked);
		toggle.debugTools = new GameObject("DebugTools").SetParentOf(canvas);
		toggle.debugOn = new AnimParameterSelector { Parent = canvas.GetComponent<Animator>(), Name = "DebugOn" };
		Tool<GiveChargeOnClick>(toggle.debugTools, "GiveCharge", t => t.Clicked);
		Tool<GiveInfinitFlingsOnClick>(toggle.debugTools, "InfiniteFlings", t => t.Clicked);
		Tool<UlockAll>(toggle.debugTools, "UnlockAll", t => t.Click);
		Tool<FinishLevels>(toggle.debugTools, "FinishLevels", t => t.Click);
		Tool<FinishIntro>(toggle.debugTools, "FinishIntro", t => t.OnClick);
		Tool<ZeroAdTimer>(toggle.debugTools, "ZeroAdTimer", t => t.ZeroTimer);
		return canvas;
	}

	/// <summary>
	/// A child with the component and a button whose click the editor wires to the component's method.
	/// </summary>
	static T Tool<T>(GameObject parent, string name, Func<T, UnityAction> click) where T : Component
	{
		var tool = Child<T>(parent, name);
		tool.gameObject.AddComponent<Button>().onClick.AddPersistentListener(click(tool));
		return tool;
	}

	static T Child<T>(GameObject parent, string name) where T : Component
	{
		return new GameObject(name).SetParentOf(parent).AddComponent<T>();
	}

	static GameObject SetParentOf(this GameObject child, GameObject parent)
	{
		child.transform.SetParent(parent.transform, false);
		return child;
	}

	static AudioObject Sound(string name)
	{
		var sound = ScriptableObject.CreateInstance<AudioObject>();
		sound.name = name;
		return sound;
	}

	// The serializer fills private serialized fields of a prefab; built in code, they are set by name.
	static FieldInfo Field(object target, string name)
	{
		return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
	}

	static object Get(object target, string name)
	{
		return Field(target, name).GetValue(target);
	}

	static void Set(object target, string name, object value)
	{
		Field(target, name).SetValue(target, value);
	}
}
