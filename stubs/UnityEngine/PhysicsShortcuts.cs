// Stand-in of the Unity engine: the Unity 4 shortcut properties to an object's 2D physics components.
namespace UnityEngine
{
    public partial class Component
    {
        public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }
        public Collider2D collider2D { get { return GetComponent<Collider2D>(); } }
    }

    public sealed partial class GameObject
    {
        public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }
    }
}
