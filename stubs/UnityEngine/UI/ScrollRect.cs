// UnityEngine スタンドイン: ScrollRect (スクロール位置を覚えるだけ。慣性の動きは無い)
namespace UnityEngine.UI
{
	public class ScrollRect : MonoBehaviour
	{
		// 1 が上端、0 が下端。リストは上端から始まる
		public float verticalNormalizedPosition { get; set; } = 1f;

		public void StopMovement()
		{
		}
	}
}
