using UnityEngine;
using UnityEngine.UI;

//----------------------------------------------------------------------
/// 表示を出し入れするだけのシステム UI (通信中、読み込み中、マスク)
//----------------------------------------------------------------------
public class SystemUIDisplay : MonoBehaviour {

	public Text gMessage;

	public void EnableDisplay(bool _disp = true)
	{
		gameObject.SetActive(_disp);
		// The message is cleared on hide so the next show does not repeat old text. gMessage may
		// be null here, but SetMessage requires it.
		if (!_disp && gMessage != null) gMessage.text = string.Empty;
	}

	// 通信中の表示に添える文字 (_posY はその高さ)
	public void SetMessage(string _msg, float _posY)
	{
		gMessage.text = _msg;
		// _posY is a local height; x and z are reset to 0.
		gMessage.transform.localPosition = new Vector3(0f, _posY, 0f);
	}
}
