/*
 * Runs the card pack shop screen. SetPackState reads user funds and the price table from the data
 * manager and enables only the pack buttons the user can afford, refreshing after each purchase. A
 * pack button opens a Yes/No dialog showing the balance before and after, and records the pack
 * index. On Yes, the server request uses that index; on success, a pack animation is instantiated,
 * and when it ends EndPackAnim lists the cards obtained, then SaleCard reports any trade-in. The
 * rate buttons show table descriptions, rows 0-4 for normal packs and rows 5-7 for rare packs.
 */
using UnityEngine;
using UnityEngine.UI;

// パックメニュー
public class PackMenuController : MonoBehaviour {

	// ボタン
	[SerializeField]
	private Button NormalOne = null;
	[SerializeField]
	private Button NormalTen = null;
	[SerializeField]
	private Button RareOne = null;
	[SerializeField]
	private Button RareTen = null;
	// ガシャアニメ
	[SerializeField]
	private GameObject GashaAnim = null;

	// 封入用アニメーション再生クラス
	private GashaAnimController AnimController = null;

	// 取得結果文字列
	private string result = string.Empty;
	// パック数
	private int packNum = 0;
	// パック種別
	private int packKind = 0;
	// パック番号
	private int packIndex = 0;
	// レアリティ配列
	private int[] Rarity = new int[30];
	// 封入したカード番号
	private int[] Number = new int[30];

	// カード名テーブル名
	[SerializeField]
	private string[] Name = null;

	// カード管理クラス
	[SerializeField]
	private CardManager manager = null;

	// ガシャ金額
	private int price;
	// ユーザーデータクラス
	private Net.DD_UserData Param = null;
	// ガシャ料金テーブルクラス
	private Net.SD_GachaPrice Price = null;
	// ガシャ封入率テーブルクラス
	private Net.SD_GachaRate Rate = null;
	// ガシャ結果データ
	private Net.ApiGacha.ReturnData gachaData;

	// 初期化
	void Start()
	{
		// パック初期設定
		SetPackState();
	}

	// 更新
	void Update () {
	
	}

	// 初期設定
	private void SetPackState()
	{
		// データベースからインスタンスを取得
		Param = (Net.DD_UserData)Net.DBManager.Instance.GetDD(Net.DBManager.DDDef.UserData);
		// Price rows 0 and 1 are the normal packs paid with money; rows 2 and 3 are the rare packs
		// paid with jewels; packIndex uses the same numbering.
		Price = (Net.SD_GachaPrice)Net.DBManager.Instance.GetSD(Net.DBManager.SDDef.CachaPrice);
		Rate = (Net.SD_GachaRate)Net.DBManager.Instance.GetSD(Net.DBManager.SDDef.GachaRate);

		// ユーザーの現在の所持金と所持パールの取得
		int money = Param.GetParam().money;
		// GetParam is read again at each use, so a refresh after a purchase picks up the balance
		// current at that time.
		int jewel = Param.GetParam().jewel;

		// ノーマル1のパックの金額が所持金以内の場合
		bool packNormalOne = money >= Price.GetParam(0).price ? true : false;
		// ノーマル１ボタンの状態
		NormalOne.interactable = packNormalOne;
		// ノーマル１のボタンに金額を表示
		NormalOne.transform.FindChild("Den").GetComponent<Text>().text = Price.GetParam(0).price.ToString();

		// ノーマル10のパックの金額が所持金以内の場合
		bool packNormalTen = money >= Price.GetParam(1).price ? true : false;
		// ノーマル１０ボタンの状態
		NormalTen.interactable = packNormalTen;
		// ノーマル10のボタンに金額を表示
		NormalTen.transform.FindChild("Den").GetComponent<Text>().text = Price.GetParam(1).price.ToString();

		// レア１のパックの金額が所持パール以内の場合
		bool packRareOne = jewel >= Price.GetParam(2).price ? true : false;
		// レア１ボタンの状態
		RareOne.interactable = packRareOne;
		// レア１のボタンに金額を表示
		RareOne.transform.FindChild("Den").GetComponent<Text>().text = Price.GetParam(2).price.ToString();

		// レア１０のパックの金額が所持パール以内の場合
		bool packRareTen = jewel >= Price.GetParam(3).price ? true : false;
		// レア１０ボタンの状態
		RareTen.interactable = packRareTen;
		// レア１０のボタンに金額を表示
		RareTen.transform.FindChild("Den").GetComponent<Text>().text = Price.GetParam(3).price.ToString();

	}

	// パックガシャ
	private void PackGasha()
	{
		// Fills packNum*3 slots; both arrays hold 30 entries, so packNum*3 above 30 would throw.
		// Number gets a value from 0 to 41, because the int overload of Random.Range excludes its
		// upper bound.
		for(int i = 0; i<packNum*3;i++) {
			// Random.Range(0,100) yields 0..99, so each threshold below counts whole percentage
			// points.
			Rarity[i] = packKind == 0?CheckNormalPackRarity(Random.Range(0,100)):CheckRarePackRarity(Random.Range(0,100));
			Number[i] = Random.Range(0,42);
		}
	}

	// ガシャ値段取得
	private int GetPrice(int rarity)
	{
		int price = 0;
		// Maps rarities 0 to 4 onto a fixed price; any other value falls through and returns 0.
		if(rarity == 0) {
			price = 100;
		} else if(rarity == 1) {
			price = 500;
		} else if(rarity == 2) {
			price = 2500;
		} else if(rarity == 3) {
			price = 10000;
		} else if(rarity == 4) {
			price = 50000;
		}

		return price;
	}

	// ノーマルパックレアリティの抽選
	private int CheckNormalPackRarity(int rate)
	{
		int res = 0;
		// Out of 100 rolls, 0-59 give 0 (60), 60-86 give 1 (27), 87-95 give 2 (9), 96-98 give 3
		// (3) and 99 gives 4 (1). A roll above 99 matches no branch and stays 0.
		if(rate < 60) {
			res = 0; // パールかす10個
		} else if(rate >= 60 && rate <87) {
			res = 1; // パールかす100個
		} else if(rate >= 87 && rate < 96) {
			res = 2; // カードN
		} else if(rate >= 96 && rate < 99) {
			res = 3; // カードR
		} else if(rate == 99) {
			res = 4; // カードSR
		}

		return res;
	}

	// レアパックレアリティの抽選
	private int CheckRarePackRarity(int rate)
	{
		int res = 0;
		// Rolls 0-71 give N (72 of 100), 72-92 give R (21) and 93-99 give SR (7); this pack never
		// yields rarity 0 or 1.
		if(rate < 72) {
			res = 2; // カードN
		} else if(rate >= 72 && rate < 93) {
			res = 3; // カードR
		} else if(rate >= 93) {
			res = 4; // カードSR
		}
		
		return res;
	}

	// 取得カードカードの文字列作成
	private string CreateGetCardString()
	{
		string s = string.Empty;

		// Joins the names of the returned card ids with newlines and no trailing newline, so three
		// cards give "A\nB\nC" and an empty list gives an empty string.
		for(int i = 0; i < gachaData.getBromideList.Length; i++)
		{
			// 成形データテーブルのインスタンスを取得
			Net.SD_BromideList data = (Net.SD_BromideList)Net.DBManager.Instance.GetSD(Net.DBManager.SDDef.BromideList);

			s += data.GetBromideData(gachaData.getBromideList[i]).name;
			
			if(i < gachaData.getBromideList.Length-1)
				s += "\n";
		}
		return s;
	}

	// 戻るボタンを押した時
	public void OnClickBackButon()
	{
		// SE再生
		SoundManager.PlaySEWithSeNo(SeNo._02_CANCEL);

		SceneManager.NextScene("OSR_ClubMenu");
	}

	// ノーマル１を押した時
	public void OnClickNormalOneButton()
	{
		// SE再生
		SoundManager.PlaySEWithSeNo(SeNo._01_NEXT);


		// ダイアログを表示
		SystemManager.Instance.gSystemDialog.OpenDialog(SystemUIDialog.TYPE.YESNO,
		                                                Param.GetParam().money.ToString()+"→"+ (Param.GetParam().money - Price.GetParam(0).price).ToString(),
		                                                "パックを購入しますか？", "ui_generic_icon_den",string.Empty,
		                                                ToCardDialogCallBack);

		// Records which price row and pack number the later dialog callback will use; the other
		// pack buttons overwrite it with 1, 2 and 3.
		packIndex = 0;
	}

	// ノーマル１０を押した時
	public void OnClickNormalTenButton()
	{
		// SE再生
		SoundManager.PlaySEWithSeNo(SeNo._01_NEXT);

		// ダイアログを表示
		SystemManager.Instance.gSystemDialog.OpenDialog(SystemUIDialog.TYPE.YESNO,
		                                                Param.GetParam().money.ToString()+"→"+ (Param.GetParam().money - Price.GetParam(1).price).ToString(),
		                                                "パックを購入しますか？",  "ui_generic_icon_den",string.Empty,
		                                                ToCardDialogCallBack);

		packIndex = 1;
	}

	// レア１を押した時
	public void OnClickRareOneButton()
	{
		// SE再生
		SoundManager.PlaySEWithSeNo(SeNo._01_NEXT);

		// ダイアログを表示
		SystemManager.Instance.gSystemDialog.OpenDialog(SystemUIDialog.TYPE.YESNO,
		                                                Param.GetParam().jewel+"→"+ (Param.GetParam().jewel - Price.GetParam(2).price).ToString(),
		                                                "パックを購入しますか？",  "ui_generic_icon_juwel",string.Empty,
		                                                ToCardDialogCallBack);

		packIndex = 2;
	}

	// レア１０を押した時
	public void OnClickRareTenButton()
	{
		// SE再生
		SoundManager.PlaySEWithSeNo(SeNo._01_NEXT);

		// ダイアログを表示
		SystemManager.Instance.gSystemDialog.OpenDialog(SystemUIDialog.TYPE.YESNO,
		                                                Param.GetParam().jewel+"→"+ (Param.GetParam().jewel - Price.GetParam(3).price).ToString(),
		                                                "パックを購入しますか？", "ui_generic_icon_juwel",string.Empty,
		                                                ToCardDialogCallBack);

		packIndex = 3;
	}

	// ダイアログコールバック
	private void ToCardDialogCallBack(SystemUIDialog.BUTTON _button)
	{
		switch (_button)
		{
		case SystemUIDialog.BUTTON.YES:
			// SE再生
			SoundManager.PlaySEWithSeNo(SeNo._01_NEXT);

			// 通信中表示 オン
			SystemManager.Instance.gSystemConnecting.EnableDisplay(true);

			// 既存データを取得
			GashaAnimController.GrabExistingCardData();

			// ガシャ通信
			Net.ApiGacha apiGacha = new Net.ApiGacha();
			// The server receives only the pack index; card selection and charging are decided by
			// the response, not by the local rarity tables.
			apiGacha.RequestPackNo = packIndex;
			apiGacha.RequestAsync((NetLib.Enum.ResponseCode result, NetLib.ReqBase dbBase, object userData) => {
				// The result is stored before the success check, so gachaData holds the latest
				// response even when the purchase failed.
				gachaData = apiGacha.returnData;

				// 通信中表示 オフ
				SystemManager.Instance.gSystemConnecting.EnableDisplay(false);
				// Any transport failure or nonzero server detail code ends here with the
				// connecting display already hidden and no animation shown.
				if (result != NetLib.Enum.ResponseCode.Success || dbBase.ReturnResponse.serverDetailCode != 0) return;	// 買えなかった

				// パック初期設定
				SetPackState();
				
				// パックアニメ
				GameObject anim = (GameObject)GameObject.Instantiate(GashaAnim);
				anim.transform.SetParent(this.transform);

				// After parenting, the local position and scale are reset so the animation sits at
				// this menu's origin at unit size.
				anim.transform.localPosition = Vector3.zero;
				anim.transform.localScale = Vector3.one;

				// パック種別とパック獲得数
				AnimController = anim.GetComponent<GashaAnimController>();
				AnimController.CardIndex = gachaData.getBromideList;
				AnimController.PackKind = Price.GetParam(packIndex).type;
				// The animation controller calls EndPackAnim when it finishes, so the result
				// dialogs wait for the animation.
				AnimController.callBack = EndPackAnim;	// コールバックをセット

			}, null);

			break;
		case SystemUIDialog.BUTTON.NO:
			// SE再生
			SoundManager.PlaySEWithSeNo(SeNo._02_CANCEL);

			break;
		}
	}

	// アニメ終了時
	private void EndPackAnim()
	{
		// Built from gachaData, which the successful response stored before the animation started.
		string resStr = CreateGetCardString();
		
		// ダイアログを表示
		SystemManager.Instance.gSystemDialog.OpenDialog("Window02",
		                                                SystemUIDialog.TYPE.OK,
														SystemUIDialog.POSITION.TOP_LEFT,
		                                                "以下のカードおしりダスを入手しました。\n\n" + resStr,
		                                                string.Empty,
		                                                delegate (SystemUIDialog.BUTTON button)
		                                                {
			// SE再生
			SoundManager.PlaySEWithSeNo(SeNo._01_NEXT);

			// The trade-in report opens only after the player closes the card list dialog.
			SaleCard();
		},
		                                                true);

		// SE再生
		AnimationSound(0);
	}
	
	// SE種類決定
	private void AnimationSound(int index)
	{
		// Index 0 is the only one passed here; indices 1 and 2 select the other result sounds, and
		// any other index plays nothing.
		switch(index)
		{
		case 0:
			SoundManager.PlaySEWithSeNo(SeNo._36_CARD_RESULT1);
			break;
		case 1:
			SoundManager.PlaySEWithSeNo(SeNo._37_CARD_RESULT2);
			break;
		case 2:
			SoundManager.PlaySEWithSeNo(SeNo._38_CARD_RESULT3);
			break;
		}
	}

	// 下取りカード
	private void SaleCard()
	{
		// With no traded-in cards the method shows nothing, so the purchase flow ends at the card
		// list.
		if(gachaData.saleCount != 0)
		{
			int sale = gachaData.saleCount;
			int money = gachaData.saleGainMoney;

			// ダイアログを表示
			SystemManager.Instance.gSystemDialog.OpenDialog("Window02",
			                                                SystemUIDialog.TYPE.OK,
															SystemUIDialog.POSITION.TOP_LEFT,
			                                                "カードおしりダス" + sale + "枚を下取りして、\n" + money + "デン入手しました。",
			                                                string.Empty,
			                                                delegate (SystemUIDialog.BUTTON button)
			                                                {
				// SE再生
				SoundManager.PlaySEWithSeNo(SeNo._01_NEXT);
			},
			                                                true);
		}
	}

	// ノーマルパックの封入率を押した時のコールバック
	public void OnClickNormalRateButton()
	{
		// SE再生
		SoundManager.PlaySEWithSeNo(SeNo._01_NEXT);

		// ダイアログを表示
		SystemManager.Instance.gSystemDialog.OpenDialog("Window01",
		                                                SystemUIDialog.TYPE.OK,
		                                                SystemUIDialog.POSITION.TOP_LEFT,
		                                                Rate.GetParam(0).desc + "\n" + 
		                                                Rate.GetParam(1).desc + "\n" + 
		                                                Rate.GetParam(2).desc + "\n" + 
		                                                Rate.GetParam(3).desc + "\n" + 
		                                                Rate.GetParam(4).desc,
		                                                "ノーマルパックの封入率",
		                                                delegate (SystemUIDialog.BUTTON button)
		                                                {
													// SE再生
													SoundManager.PlaySEWithSeNo(SeNo._01_NEXT);
		},
		                                                true);
		
	}

	// レアパックの封入率を押した時のコールバック
	public void OnClickRareRateButton()
	{
		// SE再生
		SoundManager.PlaySEWithSeNo(SeNo._01_NEXT);

		// ダイアログを表示
		SystemManager.Instance.gSystemDialog.OpenDialog("Window01",
		                                                SystemUIDialog.TYPE.OK,
		                                                SystemUIDialog.POSITION.TOP_LEFT,
		                                                Rate.GetParam(5).desc + "\n" + 
		                                                Rate.GetParam(6).desc + "\n" + 
 														Rate.GetParam(7).desc,
		                                                "レアパックの封入率",
		                                                delegate (SystemUIDialog.BUTTON button)
		                                                {
													// SE再生
													SoundManager.PlaySEWithSeNo(SeNo._01_NEXT);
		},
		                                                true);
	}
}
