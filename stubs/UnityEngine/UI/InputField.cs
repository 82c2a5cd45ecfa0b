// UnityEngine スタンドイン: InputField (入力された文字列。表示は子の Text に写す)
namespace UnityEngine.UI
{
	public class InputField : Selectable
	{
		string m_Text = "";
		Text m_TextComponent;

		public string text {
			get { return m_Text; }
			set {
				m_Text = value ?? "";
				Text t = textComponent;
				if (t != null) t.text = m_Text;
			}
		}

		// Unity の既定の InputField と同じく子の "Text"。無ければ子の Text のうち最初のもの
		public Text textComponent {
			get {
				if (m_TextComponent == null) {
					Transform child = transform.Find("Text");
					if (child != null) m_TextComponent = child.GetComponent<Text>();
				}
				if (m_TextComponent == null) {
					foreach (Text t in GetComponentsInChildren<Text>(true))
						if (t.gameObject != gameObject) {
							m_TextComponent = t;
							break;
						}
				}
				return m_TextComponent;
			}
		}
	}
}
