/*
 * Triggers a scene graph load on the game controller at Start.
 */
using UnityEngine;

public class TriggerSceneGraphLoadOnStart : MonoBehaviour
{
    void Start()
    {
       Singleton<GameController>.Instance.SceneGraphManager.TriggerLoad();
    }
}
