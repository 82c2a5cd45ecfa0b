// UnityEngine スタンドイン: EventSystem、PointerEventData とドラッグのハンドラー
namespace UnityEngine.EventSystems
{
	public class EventSystem : MonoBehaviour
	{
		public int pixelDragThreshold { get; set; } = 5;
	}

	public class PointerEventData
	{
		/// <summary>
		/// Ignores eventSystem, which Unity stores in the event data.
		/// </summary>
		public PointerEventData(EventSystem eventSystem) { }

		public Vector2 position { get; set; }
		public Vector2 delta { get; set; }
	}

	public interface IBeginDragHandler
	{
		void OnBeginDrag(PointerEventData eventData);
	}

	public interface IDragHandler
	{
		void OnDrag(PointerEventData eventData);
	}

	public interface IEndDragHandler
	{
		void OnEndDrag(PointerEventData eventData);
	}
}
