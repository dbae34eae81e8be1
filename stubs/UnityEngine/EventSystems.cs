// Engine stand-in: UnityEngine.EventSystems, the pointer event data and the handler interfaces.
// Nothing raycasts the screen: a pointer event is delivered by calling the handler the engine
// would call, e.g. ((IPointerDownHandler)c).OnPointerDown(new PointerEventData(null)).
namespace UnityEngine.EventSystems
{
	public class EventSystem : MonoBehaviour { }

	public class PointerEventData
	{
		public PointerEventData(EventSystem eventSystem) { }
		/// <summary>How far the pointer moved since the last event (a drag's step).</summary>
		public Vector2 delta { get; set; }
	}

	public interface IEventSystemHandler { }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
}
