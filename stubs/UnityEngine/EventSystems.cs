// Stand-in of the Unity engine: the UI event system as far as the game sets it up. It dispatches no
// pointer events itself: a host or test calls the handlers (for example a ScrollRect's drag methods).
namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        /// <summary>The first enabled event system becomes current, as in Unity; the game also sets it.</summary>
        public static EventSystem current { get; set; }

        public int pixelDragThreshold { get; set; }

        void OnEnable()
        {
            if (current == null) current = this;
        }
    }

    public abstract class BaseInputModule : MonoBehaviour
    {
    }

    public class TouchInputModule : BaseInputModule
    {
    }

    public class StandaloneInputModule : BaseInputModule
    {
    }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }
    }
}
