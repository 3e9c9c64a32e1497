// Stand-in for UnityEngine.EventSystems: the pointer interfaces the UI answers to. There is no
// raycasting; the host sends a tap to the components of the object it names.
namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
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

    public class UIBehaviour : MonoBehaviour
    {
    }

    public class EventSystem : UIBehaviour
    {
        public int pixelDragThreshold = 10;
    }

    public class PointerEventData
    {
        public EventSystem eventSystem { get; private set; }

        public PointerEventData(EventSystem eventSystem)
        {
            this.eventSystem = eventSystem;
        }
    }
}
