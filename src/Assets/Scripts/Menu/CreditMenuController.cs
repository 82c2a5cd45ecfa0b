/*
 * Builds the credits list at start by cloning the TextBaseObj template once per StaffData entry
 * under the template's own parent. Each line sits 60 units below the one before it, starting at y
 * = -10, so entry 3 is at -190. The content rect is then sized to 520 wide and 60 units per entry,
 * which is 1860 for the 31 entries here, so the scroll area covers the whole list. The back button
 * returns to the other-menu scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreditMenuController : MonoBehaviour {

	[SerializeField]
	private GameObject TextBaseObj;

	[SerializeField]
	private RectTransform ContentRectTransform;

	[SerializeField]
	private Scrollbar TextScrollbar;

	//スタッフのリスト

	readonly string[] StaffData = new string[]{
		"●プロデューサー・企画・監督",
		"山田太郎",
		"●原作・作画・声・フレーバーテキスト制作",
		"鈴木一郎",
		"●作画協力・フレーバーテキスト制作",
		"鈴木花子",
		"●背景協力",
		"王小明",
		"●ディレクター",
		"田中次郎",
		"●リードプランナー",
		"高橋三郎",
		"●リードプログラマー",
		"John Smith",
		"伊藤四郎",
		"渡辺五郎",
		"●プログラマー",
		"中村六郎",
		"小林七郎",
		"●サーバーエンジニア",
		"加藤八郎",
		"●サウンドクリエーター",
		"山口九郎",
		"●シューティングパート監修",
		"松本十郎",
		"●プロジェクトマネージャー",
		"木村誠",
		"●デザイナー",
		"清水学",
		"●プロモーション",
		"森田実"};

	void Start () {

		for(int i =0; i<StaffData.Length;i++){

			GameObject obj = Instantiate(TextBaseObj) as GameObject;

			Text txt = obj.GetComponent<Text>();
			// The template stays in place, and the clones join it under the same parent.
			txt.transform.parent = TextBaseObj.transform.parent;
			txt.transform.localScale = Vector3.one;

			//テキスト位置設定
			txt.transform.localPosition = new Vector3(0f,-10- 60*i,0f);
			//テキスト内容
			txt.text = StaffData[i];
		}

		//Rectサイズを変更
		ContentRectTransform.sizeDelta= new Vector2(520f,StaffData.Length * 60);
	}
	
	void Update () {
	
	}

	//--------------------------------------
	// 以下、ボタン挙動
	//--------------------------------------
	public void OnClickBackButton()
	{
		SoundManager.PlaySEWithSeNo(SeNo._02_CANCEL);
		SceneManager.NextScene("OSR_OtherMenu");
	}
}
