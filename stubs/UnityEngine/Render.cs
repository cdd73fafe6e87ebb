// Stand-in of the Unity engine: the engine's rendering step, once a frame after LateUpdate. Renderers
// whose visibility changed tell the scripts on their object; particles age.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static partial class Engine
    {
        static readonly List<Renderer> s_Visible = new List<Renderer>();

        static partial void RenderFrame()
        {
            foreach (var r in s_Visible.Where(r => !r.m_Enabled).ToList()) SetVisible(r, false);
            foreach (Renderer r in FindObjects(typeof(Renderer))) if (r.m_Enabled && !r.m_Visible) SetVisible(r, true);
            s_Visible.RemoveAll(r => !r.m_Visible);
            foreach (ParticleSystem ps in FindObjects(typeof(ParticleSystem))) ps.Advance(Time.deltaTime);
        }

        static void SetVisible(Renderer renderer, bool visible)
        {
            renderer.m_Visible = visible;
            if (visible) s_Visible.Add(renderer);
            if (renderer.m_GameObject.m_Destroyed) return;
            foreach (var c in renderer.m_GameObject.m_Components.ToArray())
                if (c is MonoBehaviour && !c.m_Destroyed) Messages.Send(c, visible ? "OnBecameVisible" : "OnBecameInvisible", null);
        }

        static partial void ResetRender()
        {
            s_Visible.Clear();
            PlayerPrefs.DeleteAll();
            Handheld.LastMoviePlayed = null;
        }
    }
}
