// UnityEngine スタンドイン: CanvasGroup (まとめての透明度)
namespace UnityEngine
{
	public sealed class CanvasGroup : Component
	{
		public float alpha { get; set; } = 1f;
	}
}
