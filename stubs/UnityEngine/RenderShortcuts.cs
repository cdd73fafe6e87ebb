// Stand-in of the Unity engine: the Unity 4 shortcut properties for the renderer and the camera.
namespace UnityEngine
{
    public partial class Component
    {
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
    }
}
