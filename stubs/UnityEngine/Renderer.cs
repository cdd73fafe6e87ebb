// Stand-in of the Unity engine: renderers and what they draw, only what the game's code uses. Nothing
// is drawn; they keep what is set on them. An enabled renderer on an active object counts as visible
// (there is no culling): when the frame is rendered, after LateUpdate, a renderer whose visibility
// changed sends OnBecameVisible or OnBecameInvisible to the scripts on its object.
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        bool m_EnabledSelf = true;
        Material m_SharedMaterial;
        [NonSerialized] bool m_OwnsMaterial;
        [NonSerialized] internal bool m_Visible;

        public bool enabled
        {
            get { return m_EnabledSelf; }
            set
            {
                if (m_EnabledSelf == value) return;
                m_EnabledSelf = value;
                Engine.Refresh(this);
            }
        }

        public Material sharedMaterial
        {
            get { return m_SharedMaterial; }
            set { m_SharedMaterial = value; m_OwnsMaterial = false; }
        }

        /// <summary>This renderer's own copy of its material, made at the first read.</summary>
        public Material material
        {
            get
            {
                if (!m_OwnsMaterial || m_SharedMaterial == null)
                {
                    var copy = m_SharedMaterial != null ? Instantiate(m_SharedMaterial) : new Material();
                    copy.name = (m_SharedMaterial != null ? m_SharedMaterial.name : "Default-Material") + " (Instance)";
                    m_SharedMaterial = copy;
                    m_OwnsMaterial = true;
                }
                return m_SharedMaterial;
            }
            set { sharedMaterial = value; }
        }
    }

    public sealed class SpriteRenderer : Renderer { }

    public sealed class MeshRenderer : Renderer { }

    public sealed class LineRenderer : Renderer
    {
        Vector3[] m_Positions = new Vector3[0];

        /// <summary>The Unity 4 way to set positionCount.</summary>
        public void SetVertexCount(int count) { positionCount = count; }

        public int positionCount
        {
            get { return m_Positions.Length; }
            set { Array.Resize(ref m_Positions, value); }
        }

        public void SetPosition(int index, Vector3 position) { m_Positions[index] = position; }
        public Vector3 GetPosition(int index) { return m_Positions[index]; }

        public float startWidth { get; set; }
        public float endWidth { get; set; }
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
    }

    public sealed class TextMesh : Component
    {
        public string text { get; set; } = "";
    }

    public class Material : Object
    {
        /// <summary>Unity makes a material from a shader; the stand-in has no shaders and makes it plain.</summary>
        public Material() { }

        public Vector2 mainTextureScale { get; set; }
        public Vector2 mainTextureOffset { get; set; }
    }

    public sealed class Sprite : Object { }
}
