/*
 * Pairs an Animator with a parameter name so that serialized data can fire or reset a trigger, or
 * set an integer, bool or float parameter. Every method does nothing when the Animator is
 * unassigned or the name is null or empty, so an unset selector is a no-op.
 */
using UnityEngine;

[System.Serializable]
public class AnimParameterSelector
{
    public Animator Parent;
    public string Name;

    public void ApplyTrigger()
    {
        if (Parent != null && Name != null && Name.Length > 0) {
            Parent.SetTrigger(Name);
        }
    }

    public void ResetTrigger()
    {
        if (Parent != null && Name != null && Name.Length > 0) {
            Parent.ResetTrigger(Name);
        }
    }

    public void ApplyInteger(int integer)
    {
        if (Parent != null && Name != null && Name.Length > 0) {
            Parent.SetInteger(Name, integer);
        }
    }

    public void ApplyBool(bool boolean)
    {
        if (Parent != null && Name != null && Name.Length > 0) {
            Parent.SetBool(Name, boolean);
        }
    }

    public void ApplyFloat(float floatingPoint)
    {
        if (Parent != null && Name != null && Name.Length > 0) {
            Parent.SetFloat(Name, floatingPoint);
        }
    }
}
