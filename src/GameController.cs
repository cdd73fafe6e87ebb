/*
 * Builds the scene's shared setup on Awake: it spawns the main camera prefab if no object is
 * tagged MainCamera, spawns the gameplay UI prefab if none exists, ensures a CameraManager is
 * attached and starts a real-time clock. Each Update then records the unscaled time that has
 * passed since the previous Update. Manager properties resolve their components through
 * GetOrAddComponent whenever they are read.
 */
using UnityEngine;

[PrefabLocation("Prefabs/GameController")]
public class GameController : Singleton<GameController>
{
    protected GameController(){}

    private float LastRealTime;
    private float RealDelta;
    public float RealDeltaTime => RealDelta;

    private GameObject HUD;
    private void Awake()
    {
        if(GameObject.FindGameObjectWithTag("MainCamera") == null)
        {
            Object mainCameraRes = Resources.Load("Prefabs/MainCamera");
            if(mainCameraRes)
            {
                Instantiate(mainCameraRes);
            }
        }
        else
        {
            Debug.Log("Main camera already exists!!");
        }
        // Unity appends "(Clone)" to the names of instantiated copies, so this finds a gameplay UI
        // that was spawned earlier.
        if(GameObject.Find("GameplayUI(Clone)") == null)
        {
            Object HUDRes = Resources.Load("Prefabs/GameplayUI");
            if(HUDRes)
            {
                HUD = (GameObject)Instantiate(HUDRes);
            }
        }
        
        if(GetComponent<CameraManager>() == null)
        {
            this.GetOrAddComponent<CameraManager>();
        }
        // Seeding the clock here keeps the first Update from reporting all the time since startup.
        LastRealTime = Time.realtimeSinceStartup;
        RealDelta = 0;
    }
    public SceneGraphManager SceneGraphManager => this.GetOrAddComponent<SceneGraphManager>();
    public ComboController ComboController => this.GetOrAddComponent<ComboController>();
    public CameraManager CameraManager => this.GetOrAddComponent<CameraManager>();
    public PlayerStateManager PlayerStateManager => this.GetOrAddComponent<PlayerStateManager>();
    public DebugManager DebugManager => this.GetOrAddComponent<DebugManager>();
    /// <summary>
    /// HUD is set only when Awake instantiated the UI prefab.
    /// </summary>
    public HudHandleManager HudHandleManager => HUD.GetComponent<HudHandleManager>();
    private void Update() {
        // realtimeSinceStartup ignores Time.timeScale, so a frame from 10.000s to 10.016s gives
        // 0.016 even when the game is paused.
        RealDelta = Time.realtimeSinceStartup - LastRealTime;
        LastRealTime = Time.realtimeSinceStartup;
    }
}
