using UnityEngine;

public class GameInitializer : MonoBehaviour
{
    /// <summary>
    /// Static, so the first initializer is kept across scene loads.
    /// </summary>
    private static GameInitializer Instance = null;

    private void Awake()
    {
        // If we already have a GameInitializer in memory, kill this one
        if(Instance != null){
            // Destroys the whole object, so it is never injected and never persists.
            Destroy(this.gameObject);
        }
        // Otherwise make this the official GameInitializer
        else{
            Instance = this;
            DontDestroyOnLoad(this.gameObject);
            // Runs once, only for the surviving instance.
            SuperInjector.SuperInject(this);
        }
    }
}
