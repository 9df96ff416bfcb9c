/*
 * Stand-in for Unity's EventSystems (UnityEngine.EventSystems): the handler interfaces and the
 * event data as plain data. The host calls the handlers as Unity's input module would, and sets
 * Host.pointerOverUI for IsPointerOverGameObject.
 */
namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        static EventSystem currentSystem;
        /// <summary>
        /// Read with none set, this makes a detached instance, where Unity gives null when no
        /// EventSystem is active.
        /// </summary>
        public static EventSystem current { get => currentSystem ?? (currentSystem = new EventSystem()); set => currentSystem = value; }
        /// <summary>
        /// Reports Host.pointerOverUI without any raycast.
        /// </summary>
        public bool IsPointerOverGameObject() => Host.pointerOverUI;
        public bool IsPointerOverGameObject(int pointerId) => Host.pointerOverUI;
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }
    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position;
    }

    public interface IEventSystemHandler { }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
}
