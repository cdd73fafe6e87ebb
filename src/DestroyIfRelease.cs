/*
 * Keeps its GameObject alive across scene loads in debug builds and destroys it at once in other
 * builds.
 */
using UnityEngine;

public class DestroyIfRelease : MonoBehaviour
{
    private void Awake()
    {
        UnityEngine.Object.DontDestroyOnLoad(this.transform.gameObject);
        if (!UnityEngine.Debug.isDebugBuild)
        {
            UnityEngine.Object.Destroy(this.gameObject);
        }
    }
}
