// UnityEngine スタンドイン: Text (文字列。ホストの画面ダンプが読む。preferredHeight は行数からの見積もり)
using System.Text.RegularExpressions;

namespace UnityEngine.UI
{
	public class Text : Graphic
	{
		string m_Text = "";

		public string text {
			get { return m_Text; }
			set { m_Text = value ?? ""; }
		}

		public TextAnchor alignment { get; set; } = TextAnchor.UpperLeft;

		public int fontSize { get; set; } = 14;

		// 行数 × 行の高さ。各行は全角を fontSize、半角をその半分強の幅と見て、RectTransform の幅で折り返す
		public float preferredHeight {
			get {
				if (m_Text.Length == 0) return 0f;
				float lineHeight = fontSize * 1.15f;
				float width = rectTransform.rect.width;
				int lines = 0;
				foreach (string line in Regex.Replace(m_Text, "<[^>]*>", "").Split('\n')) {
					float w = 0f;
					foreach (char c in line) w += c > 0xFF ? fontSize : fontSize * 0.55f;
					lines += width > 0f && w > width ? (int)System.Math.Ceiling(w / width) : 1;
				}
				return lines * lineHeight;
			}
		}
	}
}
