using UnityEngine;

public static class TimeUtility
{
    /// <summary>
    /// Falls back to Time.deltaTime when no dilation manager exists, so reading this never creates
    /// one.
    /// </summary>
    public static float UndilatedDeltaTime
    {
        get
        {
            // We static-cast it via preexisting instance because if it doesn't already exist
            // we don't want TimeUtility to create it. TimeDilationManager is entirely GameObject destruction-based
            // because it may also do things like apply filters.

            if (TimeDilationManager.PreexistingInstance != null)
            {
                return TimeDilationManager.Instance.UndilatedDeltaTime;
            }
            else
            {
                return Time.deltaTime;
            }
        }
    }
}
