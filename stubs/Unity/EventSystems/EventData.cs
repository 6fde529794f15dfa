// Stand-in of Unity's EventSystems: the event data the start program hands to the pointer and drag handlers.

namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
    }

    public class PointerEventData : BaseEventData
    {
        /// <summary>The object being dragged (set by the start program for a drop).</summary>
        public GameObject pointerDrag { get; set; }
        public Vector2 position { get; set; }
    }
}
