/*
 * Holds a HUD handle from the GameController's manager for as long as this component is enabled,
 * creating it on enable and destroying it on disable.
 */
using UnityEngine;

public class DisableHudWhenActive : MonoBehaviour
{
    private HudHandle handle;

    private void OnEnable()
    {
        this.handle = Singleton<GameController>.Instance.HudHandleManager.CreateHandle();
    }

    private void OnDisable()
    {
        this.handle.DestroyHandle();
    }
}
