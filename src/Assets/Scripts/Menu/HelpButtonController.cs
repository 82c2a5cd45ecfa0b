/*
 * Shows a help title and, on click, an OK dialog of help text, both taken from SD_HelpText
 * according to the serialized mode.
 */
using UnityEngine;
using UnityEngine.UI;

using Net;

public class HelpButtonController : MonoBehaviour {
	
	public enum HelpMode {
		BuyCard		= 0,
		BuyMileage,
		Result,
		Mission
	};
	
	[SerializeField] private HelpMode _mode;
	[SerializeField] private Text _titleText;
	
	
	// Use this for initialization
	void Start () {
		SD_HelpText sd = DBManager.Instance.GetSD( DBManager.SDDef.HelpText ) as SD_HelpText;
		// Titles start at id 48 and dialog bodies at id 52, one per mode, so Result uses 50 and
		// 54.
		_titleText.text = sd.GetText( 48 + (int)_mode );
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	public void OnClickHelpButton()
	{
		SoundManager.PlaySEWithSeNo( SeNo._01_NEXT );
		SD_HelpText sd = DBManager.Instance.GetSD( DBManager.SDDef.HelpText ) as SD_HelpText;
		SystemManager.Instance.gSystemDialog.OpenDialog( "Window02_2", SystemUIDialog.TYPE.OK, SystemUIDialog.POSITION.NONE, sd.GetText( 52 + (int)_mode ), string.Empty, delegate(SystemUIDialog.BUTTON button) {
			SoundManager.PlaySEWithSeNo( SeNo._01_NEXT );
		}, true);
	}
}
