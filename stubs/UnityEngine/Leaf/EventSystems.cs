// Stand-in for the Unity UI event system (UnityEngine.EventSystems): the base of the UI components, the pointer
// handler interfaces that game scripts implement, and the EventSystem that holds the drag threshold.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
    }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }

        public int pixelDragThreshold { get; set; } = 10;

        // As in Unity, the enabled event system is the current one.
        void OnEnable() { current = this; }

        void OnDisable()
        {
            if (current == this) current = null;
        }
    }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IBeginDragHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }
}
