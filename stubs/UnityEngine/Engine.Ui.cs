// Stand-in of the Unity engine: the frame hooks of the animation, input, UI and scene parts.
using System.Linq;

namespace UnityEngine
{
    public static partial class Engine
    {
        static partial void ResetUi()
        {
            Application.Reset();
            Input.Reset();
            Screen.Reset();
            EventSystems.EventSystem.current = null;
        }

        /// <summary>Animators advance their states, then the loads asked for in this frame happen.</summary>
        static partial void AfterLateUpdateUi()
        {
            foreach (Animator animator in FindObjects(typeof(Animator)).ToList())
                if (animator.m_Enabled) animator.Advance(Time.deltaTime);
            Application.EndOfFrame();
        }

        /// <summary>Unity sends OnLevelWasLoaded to every enabled script, also one not started yet.</summary>
        internal static void SendLevelWasLoaded(int level)
        {
            foreach (var go in s_Objects.ToArray())
            {
                if (go.m_Destroyed || !go.activeInHierarchy) continue;
                foreach (var c in go.m_Components.ToArray())
                    if (c is MonoBehaviour && c.m_Enabled && !c.m_Destroyed) Messages.Send(c, "OnLevelWasLoaded", level);
            }
        }
    }
}
