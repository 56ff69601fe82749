// Stand-in for Unity's EventSystem types. There is no raycaster: a run delivers a pointer event by
// calling the handler with a PointerEventData whose fields say what a raycast would have found.
namespace UnityEngine.EventSystems
{
    /// <summary>Base of the uGUI components.</summary>
    public class UIBehaviour : MonoBehaviour
    {
        /// <summary>Whether the component is enabled and its object active in the hierarchy.</summary>
        public virtual bool IsActive() => enabled && gameObject.activeInHierarchy;
    }

    /// <summary>Only a type for PointerEventData's constructor here.</summary>
    public class EventSystem : UIBehaviour
    {
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton
        {
            Left = 0,
            Right = 1,
            Middle = 2,
        }

        /// <summary>The event system may be null.</summary>
        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        /// <summary>Pointer position in screen pixels.</summary>
        public Vector2 position { get; set; }
        public InputButton button { get; set; }
        /// <summary>The object the pointer is over.</summary>
        public GameObject pointerEnter { get; set; }
        public GameObject pointerDrag { get; set; }
        public RaycastResult pointerCurrentRaycast { get; set; }
    }

    /// <summary>What a raycast under the pointer found.</summary>
    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
        public Vector2 screenPosition;
        public Vector3 worldPosition;
    }

    public interface IEventSystemHandler
    {
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IBeginDragHandler : IEventSystemHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }

    public interface IDropHandler : IEventSystemHandler
    {
        void OnDrop(PointerEventData eventData);
    }
}
