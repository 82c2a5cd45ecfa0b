// UnityEngine スタンドイン: Graphic (UI の描く部品の基底。描画はしない)
namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color { get; set; } = Color.white;

		public RectTransform rectTransform {
			get { return (RectTransform)transform; }
		}
	}
}
