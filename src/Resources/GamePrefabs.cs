using System;
using System.Collections;
using System.Reflection;
using UnityEngine;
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
		Resources.RegisterPrefab("Prefabs/DebugCanvas", () => new GameObject("DebugCanvas", typeof(Canvas)));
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
