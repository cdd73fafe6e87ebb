using UnityEngine;
using UnityEngine.EventSystems;
using ModestTree.Zenject;

[System.AttributeUsage(System.AttributeTargets.Class | System.AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
public class InjectPrefabOnPostProcessAttribute : System.Attribute
{
    public readonly string Path;

    public InjectPrefabOnPostProcessAttribute(string path)
    {
        this.Path = path;
    }
}

public static class SuperInjector
{

    static PinballBuildConfigurator CreateConfigurator()
    {
        var buildTarget =
#if UNITY_EDITOR

            PinballBuildTarget.Editor;
#else
            PinballBuildTarget.Other;
#endif

        // For our releases we always want to use HTTPS for all network
        // communications
        var useHTTPS =
#if CYVETRO_DEBUG
            false;
#else
            true;
#endif

        var autoSettle = false;

#if UNITY_ANDROID
        buildTarget = PinballBuildTarget.Android;
        useHTTPS = true;
        autoSettle = true;
#elif UNITY_IOS
        buildTarget = PinballBuildTarget.iOS;
        useHTTPS = true;
#endif

        return new PinballBuildConfigurator(buildTarget, useHTTPS, autoSettle);

    }

    static DiContainer appContainer = null;
    public static DiContainer AppContainer
    {
        get
        {
            if (appContainer == null)
            {


                Debug.Log("INITIALIZING!");

                // Global hack
                Debug.Log("Instantiating MasterAudio!");
                MonoBehaviour.Instantiate(Resources.Load("Prefabs/MasterAudioBase"));

                Debug.Log("Initializing Event System!");
                if (EventSystem.current == null)
                {
                    var eventSystemObject = new GameObject("Event System", new System.Type[] {
                        typeof(EventSystem),
                        typeof(TouchInputModule),
                        typeof(StandaloneInputModule)
                    });
                    EventSystem.current = eventSystemObject.GetComponent<EventSystem>();
                    Object.DontDestroyOnLoad(eventSystemObject);
                }
                else
                {
                    Object.DontDestroyOnLoad(EventSystem.current.gameObject);
                }

                EventSystem.current.pixelDragThreshold = Mathf.FloorToInt(0.1f * Screen.dpi);

                Debug.Log("Configuring build target!");
                var Configurator = CreateConfigurator();

                Debug.Log("Creating App Container!");
                appContainer = new DiContainer();

                appContainer.Bind<IDependencyRoot>().ToSingle<DependencyRootStandard>();
                appContainer.Bind<IInstaller>().ToSingle<StandardUnityInstaller>();

                // Specify a custom instance load manager so that the instance of the right
                // monobehavior listener is loaded
                Debug.Log("Creating Async Load Manager!");
                appContainer.Bind<AsyncLoadManager>().ToMethod((container) =>
                {
                    var loadManager = Singleton<AsyncLoadManager>.Instance;
                    loadManager.EmptySceneRuntimePath = PinballBuildScenes.EMPTY_SCENE.RuntimePath;
                    return loadManager;
                });
                appContainer.Bind<PinballBuildConfigurator>().To<PinballBuildConfigurator>(Configurator);

                appContainer.Bind<IReleaseBuildService>().To<PinballBuildConfigurator>(Configurator);

                appContainer.Bind<IPinballPurchaseManager>().ToSingle<PinballPurchaseManager>();
                appContainer.Bind<ILoadingService>().ToSingle<LoadAndPause>();


                Debug.Log("About to inject player profiles!");
                appContainer.Bind<IPurchaseCache>().To<PlayerProfile>(PlayerProfileManager.Instance.Current);
                appContainer.Bind<IAdPlacementCache>().To<PlayerProfile>(PlayerProfileManager.Instance.Current);
                appContainer.Bind<TimeDilationManager>().To<TimeDilationManager>(Singleton<TimeDilationManager>.Instance);
                appContainer.Bind<LoadingInputManager>().ToMethod((container) => {
                    return Singleton<LoadingInputManager>.Instance;
                });
                appContainer.Bind<LoadingManager>().ToMethod((container) =>
                {
                    return Singleton<LoadingManager>.Instance;
                });

                // Injected wherever IPurchaseMap is requested
                appContainer.Bind<IPurchaseMap>().ToSingle<PinballPurchaseMap>();

                // Injected only when PinballPurchaseMap is requested explicitly
                appContainer.Bind<PinballPurchaseMap>().ToSingle<PinballPurchaseMap>();

                appContainer.Bind<IMarketPlacementMapper>().ToSingle<PinballPlacementMapper>();
                appContainer.Bind<ICustomDimensionMapper>().ToSingle<PinballCustomDimensionMapper>();
                appContainer.Bind<CyveTroSystemLanguageMapper>().ToSingle<CyveTroSystemLanguageMapper>();
                appContainer.Bind<ILanguageService>().ToSingle<SystemLanguageService>();
                appContainer.Bind<PinballLocalizationService>().ToSingle<PinballLocalizationService>();

                appContainer.Bind<ModalStack>().ToMethod((container) =>
                {
                    return Singleton<ModalStack>.Instance;
                });
                appContainer.Bind<PinballLevelStreamingService>().ToSingle<PinballLevelStreamingService>();

                appContainer.Bind<IAdmobPlacementMapper>().ToSingle<PinballAdmobPlacementMapper>();
                appContainer.Bind<IAdmobTestDeviceSource>().ToSingle<PinballAdmobPlacementMapper>();
                appContainer.Bind<IAdmobConfigurator>().To<PlayerProfile>(PlayerProfileManager.Instance.Current);

                appContainer.Bind<IComScoreMapper>().ToSingle<BramevanAPIKeys>();
                appContainer.Bind<ComScoreMobileAnalyticsService>().To<ComScoreMobileAnalyticsService>(Singleton<ComScoreMobileAnalyticsService>.Instance);

                appContainer.Bind<TargetFramerateService>().To<TargetFramerateService>(new TargetFramerateService(60));

                appContainer.Bind<IGooglePlayApiKeySource>().ToSingle<PinballGooglePlayStoreApiKeySource>();
                appContainer.Bind<IUpsightAndroidApiKeySource>().ToSingle<PinballGooglePlayKeys>();
                appContainer.Bind<IKontagentApiKeySource>().ToSingle<PinballGooglePlayKeys>();

                appContainer.Bind<IPushNotificationRegistry>().ToMethod((container) =>
                {
                    return Singleton<UpsightService>.Instance;
                });

                appContainer.Bind<IAdMobService>().To<AdMobService>(Singleton<AdMobService>.Instance);

                appContainer.Bind<UpsightService>().To<UpsightService>(Singleton<UpsightService>.Instance);

                appContainer.Bind<IUpsightMarketService>().To<UpsightMarketService>(Singleton<UpsightMarketService>.Instance);

                appContainer.Bind<IUpsightAnalyticsService>().To<KontagentAnalyticsService>(Singleton<KontagentAnalyticsService>.Instance);

                appContainer.Bind<OpenIABPurchaseService>().ToMethod((container) =>
                {
                    return Singleton<OpenIABPurchaseService>.Instance;
                }).WhenInjectedInto<UpsightAndroidPurchaseWrapper>();

                appContainer.Bind<IPurchaseInformationService>().ToMethod((container) =>
                {
                    return Singleton<OpenIABPurchaseService>.Instance;
                });

                appContainer.Bind<IPurchaseService>().ToSingle<UpsightAndroidPurchaseWrapper>();

                appContainer.Bind<AdCacheService>().To<AdCacheService>(Singleton<AdCacheService>.Instance);

                appContainer.Bind<IPinballMarketService>().ToSingle<PinballMarketManager>();

               

                appContainer.Bind<PinballPurchaseManager>().ToSingle<PinballPurchaseManager>().WhenInjectedInto(new System.Type[] {
                    typeof(PinballAnalyticsManager),
                    typeof(PinballMarketManager)
                });

                appContainer.Bind<ISceneGraphTransitionDelegate>().To<PinballAnalyticsManager>(Singleton<PinballAnalyticsManager>.Instance);
 

                appContainer.InstallInstallers();

                if (appContainer.HasBinding<IScreenResolutionService>())
                {
                    var screenResService = appContainer.Resolve<IScreenResolutionService>();
                    var resolution = screenResService.TargetScreenResolution;
                    Debug.Log("Setting target resolution to " + resolution.width + " x " + resolution.height + " at " + resolution.refreshRate + " hz");
                    Screen.SetResolution(
                        resolution.width,
                        resolution.height,
                        Screen.fullScreen,
                        resolution.refreshRate);
                }

                if (appContainer.HasBinding<TargetFramerateService>())
                {
                    var targetFramerateService = appContainer.Resolve<TargetFramerateService>();
                    Debug.Log("Setting target framerate to " + targetFramerateService.TargetFramerate);
                    Application.targetFrameRate = targetFramerateService.TargetFramerate;
                }

                if (!appContainer.Resolve<IReleaseBuildService>().IsReleaseBuild) {


                    Debug.Log("Loading DebugCanvas");
                    if (GameObject.Find("DebugCanvas(Clone)") == null) {
                        Object prefabAsset = Resources.Load("Prefabs/DebugCanvas");
                        if (prefabAsset) {
                            GameObject instance = Object.Instantiate(prefabAsset) as GameObject;
                            appContainer.Resolve<ModalStack>().PushModal(instance, (int)ModalCategories.DebugCanvas);
                        }
                    }
                }

                if (appContainer.HasBinding<IPushNotificationRegistry>())
                {
                    appContainer.Resolve<IPushNotificationRegistry>().RegisterForPushNotifications();
                }

                Debug.Log("INITIALIZE COMPLETE!");
            }

            return appContainer;

        }
    }

    public static void SuperInject(this MonoBehaviour m)
    {
        InjectionHelper.InjectMonoBehaviour(AppContainer, m);
    }

    public static void SuperInjectResolve<T>(this MonoBehaviour m, ref T toResolve, bool optional = false)
    {
        var context = new InjectContext();
        context.Optional = optional;
        toResolve = AppContainer.Resolve<T>(context);
    }
}
