// Stand-in of the Unity engine: the 3D ray cast, only as far as the game calls it. The game has
// no 3D collider shapes, so a ray hits nothing.
namespace UnityEngine
{
    public class Collider : Component
    {
    }

    public struct RaycastHit
    {
        public Collider collider;
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = default(RaycastHit);
            return false;
        }
    }
}
