using UnityEngine;

//----------------------------------------------------------------------
/// ダイアログのボタンが押された時の通知
//----------------------------------------------------------------------
public delegate void DialogCallBack(SystemUIDialog.BUTTON _button);

//----------------------------------------------------------------------
/// 共通ダイアログ
/// 文章のダイアログは UIDialogListController の窓に出す
//----------------------------------------------------------------------
public class SystemUIDialog : MonoBehaviour {

	public enum BUTTON {
		YES,
		NO,
		OK,
	}

	public enum TYPE {
		OK,
		YESNO,
		NONE,
	}

	public enum POSITION {
		NONE,
		TOP_LEFT,
		TOP_CENTER,
		MIDDLE_LEFT,
		MIDDLE_CENTER,
	}

	public UIDialogListController gDialogList;
	public UIDialogOptionController gDialogOption;

	void Awake()
	{
		// Both windows start hidden; the list window turns itself on again in its OpenDialog.
		gDialogList.EnableDisplay(false);
		gDialogOption.EnableDisplay(false);
	}

	// _window: 窓の見た目の名前 (Window00, Window01, ... WindowNotice)。どれも同じ窓に出す
	public void OpenDialog(string _window, TYPE _type, POSITION _position, string _msg, string _title = "", DialogCallBack _callback = null, bool _grey = true)
	{
		gDialogList.OpenDialog(_type, _position, _msg, _title, _callback, _grey);
	}

	// アイコンと数のダイアログ (「X個→Y個」など)。_icon, _subIcon はアイコンの画像名
	public void OpenDialog(TYPE _type, string _value, string _title, string _icon, string _subIcon, DialogCallBack _callback, bool _grey = true, string _description = "")
	{
		// A description, if given, goes on its own line above the value. The icon names are not
		// passed on to the window.
		string msg = string.IsNullOrEmpty(_description) ? _value : _description + "\n" + _value;
		gDialogList.OpenDialog(_type, POSITION.MIDDLE_CENTER, msg, _title, _callback, _grey);
	}

	// 出撃するフレンドの確認ダイアログ (_count 人、_id はフレンドID)
	public void OpenOptionDialog(int _count, int[] _id, DialogCallBack _callback)
	{
		gDialogOption.OpenDialog(_count, _id, _callback);
	}
}
