/*
 * A ScriptableObject that remembers a generator's last-used settings and its owning object. The
 * static UpdateInfo returns true when a rebuild is needed.
 */
using UnityEngine;

/// <summary>
/// Simple scriptable object that persists a modifier instance (mesh generator).
/// </summary>
/// <typeparam name="T"></typeparam>
public class Regenerator<T> : ScriptableObject
{
    public Object Parent;

    public virtual bool UpdateInfo(T newInfo) { return false; }

    public static bool UpdateInfo<C>(Object parent, ref C regenerator, T Info) where C : Regenerator<T>
    {
        bool modified = false;
        // A new snapshot is created when there is none or it belongs to another parent. Creating
        // one always reports a change, even when the subclass finds no differing values.
        if (regenerator == null || regenerator.Parent != parent)
        {
            regenerator = ScriptableObject.CreateInstance<C>();
            regenerator.Parent = parent;
            modified = true;
        }
        if (regenerator.UpdateInfo(Info))
            modified = true;
        return modified;
    }

    public static void CleanUp<C>(ref C regenerator) where C : Regenerator<T>
    {
        Destroy(regenerator);
    }
}
