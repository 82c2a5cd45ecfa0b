// UnityEngine スタンドイン: Selectable (押せるかどうか、見た目の切り替え方) と SpriteState
namespace UnityEngine.UI
{
	public class Selectable : MonoBehaviour
	{
		public enum Transition
		{
			None,
			ColorTint,
			SpriteSwap,
			Animation
		}

		public bool interactable { get; set; } = true;

		public Transition transition { get; set; } = Transition.ColorTint;

		public SpriteState spriteState { get; set; }

		// 同じオブジェクトの Image (シーンのボタンの targetGraphic)
		public Image image {
			get { return gameObject.GetComponent<Image>(); }
		}

		public bool IsInteractable()
		{
			// Unlike Unity, enclosing CanvasGroups are not checked.
			return interactable;
		}
	}

	public struct SpriteState
	{
		public Sprite highlightedSprite { get; set; }
		public Sprite pressedSprite { get; set; }
		public Sprite disabledSprite { get; set; }
	}
}
