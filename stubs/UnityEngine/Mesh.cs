// Stand-in of the Unity engine: meshes, only what the game's code uses. A mesh keeps what is set on it.
using System;

namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public int[] triangles { get; set; }

        public void Clear()
        {
            vertices = new Vector3[0];
            uv = new Vector2[0];
        }

        public void RecalculateBounds() { }
    }

    public sealed class MeshFilter : Component
    {
        Mesh m_SharedMesh;
        [NonSerialized] bool m_OwnsMesh;

        public Mesh sharedMesh { get { return m_SharedMesh; } }

        /// <summary>This filter's own copy of its mesh (a new mesh if it has none), made at the first read.</summary>
        public Mesh mesh
        {
            get
            {
                if (!m_OwnsMesh || m_SharedMesh == null)
                {
                    var copy = m_SharedMesh != null ? Instantiate(m_SharedMesh) : new Mesh();
                    if (m_SharedMesh != null) copy.name = m_SharedMesh.name + " Instance";
                    m_SharedMesh = copy;
                    m_OwnsMesh = true;
                }
                return m_SharedMesh;
            }
        }
    }
}
