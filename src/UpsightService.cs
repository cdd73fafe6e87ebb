/*
 * Starts the Upsight SDK once with Android keys from an injected source, reports app opens at
 * startup and on resume, and registers for push notifications.
 */
using UnityEngine;
using com.cyvetro.Promise;
using ModestTree.Zenject;

[NonDestructPrefabLocation("Prefabs/UpsightService")]
public class UpsightService : Singleton<UpsightService>, IPushNotificationRegistry
{
	[Inject]
	public IUpsightAndroidApiKeySource UpsightAndroidApiKeySource { get; private set; }
	
	private bool Initialized;
	
	/// <summary>
	/// The flag makes repeated calls from the market service, Awake and push registration harmless.
	/// </summary>
	public void Initialize()
	{
		if (!Initialized)
		{
			Debug.Log("Activating Upsight Analytics Service");
			Upsight.init(UpsightAndroidApiKeySource.AndroidAppToken, UpsightAndroidApiKeySource.AndroidAppSecret, UpsightAndroidApiKeySource.GCMProjectNumber);
			Initialized = true;
		}
	}
	
	private void Awake()
	{
		SuperInjector.SuperInject(this);
		Initialize();
		Upsight.requestAppOpen();
	}

	public void RegisterForPushNotifications()
	{
		Initialize();
		Upsight.registerForPushNotifications();
	}
	
	void OnApplicationPause(bool pauseStatus)
	{
		// A false pauseStatus means the app has resumed, which counts as another app open.
		if (!pauseStatus)
		{
			Upsight.requestAppOpen();
		}
	}
}
