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
	/// A scene-edge teleporter: a cannon whose one client generator is the teleporter's end.
	/// </summary>
	static GameObject Teleport(string name, Type teleporterType, string generatorField)
	{
		var root = new GameObject(name, typeof(CircleCollider2D));
		root.GetComponent<CircleCollider2D>().isTrigger = true;
		var generator = root.AddComponent<CannonClientGenerator>();
		var cannon = root.AddComponent<Cannon>();
		var info = Activator.CreateInstance(typeof(Cannon).GetNestedType("CannonClientGeneratorInfo", BindingFlags.NonPublic));
		Set(info, "Generator", generator);
		Set(info, "Filter", new IPermissionFilterContainer());
		((IList)Get(cannon, "Generators")).Add(info);
		var teleporter = root.AddComponent(teleporterType);
		Set(teleporter, "Cannon", cannon);
		Set(teleporter, generatorField, generator);
		return root;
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
