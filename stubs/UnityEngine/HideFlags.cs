// Stand-in of the Unity engine: only what the game's code uses.
using System;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags
    {
        HideInHierarchy = 1
    }
}
