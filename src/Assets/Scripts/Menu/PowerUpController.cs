/*
 * Runs the power-up shop screen. On start it reads the user record and the power-up table from
 * DBManager, fills five shop rows with price, next level and buyable state, and prints each
 * current stat. Clicking a row checks the daily count and the level cap, then asks for
 * confirmation. A yes sends the power-up request, and on success LevelUp plays the animation,
 * rebuilds rows and stats, and saves user data. AnimationEnd, reached directly or through
 * AnimationSkip, shows the stat before and after; the kind, level and price fields carry the
 * clicked row through these callbacks.
 */
using UnityEngine;
using UnityEngine.UI;
using Net;

public class PowerUpController : MonoBehaviour {
    [SerializeField]
    private ScrollRect scroll;
    [SerializeField]
    private GameObject Item;
    [SerializeField]    
    private GameObject ArrowUp;
    [SerializeField]    
    private GameObject ArrowDown;

    [SerializeField]
    private GameObject Animation;
    [SerializeField]
    private GameObject Menu;

    [SerializeField]
    private GameObject Status;

    [SerializeField]
    private string[] Icon;

    [SerializeField]
    private GameObject[] ListItem;

    [SerializeField]
    private HomeBGController BGController;

               

    /// <summary>
    /// Values double as indexes into Name, into the power-up table rows read by CalcStatus, and
    /// into UserData's comment counters; NONE is the value before any row is clicked.
    /// </summary>
    public enum PowerUpKind {
        NONE = -1,
        SHOT = 0,
        MGAUGE = 1,
        GAUGE = 2,
        RECOVER = 3,
        DEN = 4,
    }

    /// <summary>
    /// Assigned in SetItemData and read by SetStatus, OnClickItem and CalcStatus, so SetItemData
    /// must run before any of them.
    /// </summary>
    private Net.DD_UserData.Param Param;
    private Net.SD_PowerUp sd;
    private Net.SD_PowerUp.Param pParam;
    private string[] Name = {"ショット攻撃力", "ドＭゲージ増加", "ライフ最大値", "ライフ回復力", "獲得デン倍率"};
    private string Up = "アップ";
    /// <summary>
    /// Set from the clicked row in OnClickItem and read later by the dialog callback, LevelUp and
    /// AnimationEnd; SetItemData declares locals with the same names and does not touch these
    /// fields.
    /// </summary>
    private PowerUpKind kind = PowerUpKind.NONE;
    private int price = 0;
    private int level = 0;
    private string Den = "デン";

    /// <summary>
    /// SetItemData goes first because it assigns Param and sd, which SetStatus reads.
    /// </summary>
    void Start () {
        SetItemData();
        SetStatus();
	}

    void Update () {
    }

    /// <summary>
    /// ListItem slots do not follow the kind order: slot 0 is shot, 1 life maximum, 2 recovery, 3 M
    /// gauge, 4 money bonus, while Name, Icon use and the table row follow each block's own index.
    /// </summary>
    private void SetItemData() {
        // パラメータセット
        Net.DD_UserData User = (Net.DD_UserData)Net.DBManager.Instance.GetDD(Net.DBManager.DDDef.UserData);
        Param = User.GetParam();
        sd = (Net.SD_PowerUp)Net.DBManager.Instance.GetSD(Net.DBManager.SDDef.PowerUp);
        pParam = sd.GetParam(0);

        int myMoney = Param.money;
        int level = 0;
        int price = 0;
        int max = 0;
        bool isOpen = false;
        bool isBuy = false;

        // ショット攻撃力
        level = Param.levelShot;
        // The price of the next step is the table entry at the current level, so level 0 costs
        // use_money[0]; at POWERUPMAX or above no entry is read and the price is 0.
        price = level < UserData.Instance.POWERUPMAX ? pParam.use_money[level] : 0;
        max   = Param.levelShotMax;
        // Open means the next level does not pass the per-user maximum: with max 5, level 4 is
        // open and level 5 is not. Buyable is checked separately, so a capped row can still be
        // clickable and then gets the cap dialog in OnClickItem.
        isOpen = (level + 1) <= max;
        isBuy = price <= myMoney && level < UserData.Instance.POWERUPMAX;
        Debug.Log(level);
        PowerUpContainer item = ListItem[0].GetComponent<PowerUpContainer>();
        // The row receives the stored level plus one; OnClickItem later treats that number as the
        // level after the upgrade.
        item.Initialize( Name[0] + Up, price, Icon[0], PowerUpKind.SHOT, (level+1), isOpen);
        ListItem[0].GetComponent<Button>().enabled = isBuy;
        ListItem[0].GetComponent<Image>().color = ((isBuy && isOpen) ? Color.white : Color.gray);

        // ライフゲージ最大値
        pParam = sd.GetParam(2);
        level = Param.levelLife;
        price = level < UserData.Instance.POWERUPMAX ? pParam.use_money[level] : 0;
        max   = Param.levelLifeMax;
        isOpen    = (level + 1) <= max;
        isBuy = price <= myMoney && level < UserData.Instance.POWERUPMAX;
        item = ListItem[1].GetComponent<PowerUpContainer>();
        item.Initialize( Name[2] + Up, price, Icon[1], PowerUpKind.GAUGE, (level+1), isOpen);
        ListItem[1].GetComponent<Button>().enabled = isBuy;
        ListItem[1].GetComponent<Image>().color = ((isBuy && isOpen) ? Color.white : Color.gray);

        // ライフ回復力
        pParam = sd.GetParam(3);
        level = Param.levelHeal;
        price = level < UserData.Instance.POWERUPMAX ? pParam.use_money[level] : 0;
        max   = Param.levelHealMax;
        isOpen    = (level + 1) <= max;
        isBuy = price <= myMoney && level < UserData.Instance.POWERUPMAX;
        item = ListItem[2].GetComponent<PowerUpContainer>();
        item.Initialize( Name[3] + Up, price, Icon[2], PowerUpKind.RECOVER, (level+1), isOpen);
        ListItem[2].GetComponent<Button>().enabled = isBuy;
        ListItem[2].GetComponent<Image>().color = ((isBuy && isOpen) ? Color.white : Color.gray);


        // ドＭゲージ増加
        pParam = sd.GetParam(1);
        level = Param.levelShotDM;
        price = level < UserData.Instance.POWERUPMAX ? pParam.use_money[level] : 0;
        max   = Param.levelShotDMMax;
        isOpen    = (level + 1) <= max;
        isBuy = price <= myMoney && level < UserData.Instance.POWERUPMAX;
        item = ListItem[3].GetComponent<PowerUpContainer>();
        item.Initialize( Name[1] + Up, price, Icon[3], PowerUpKind.MGAUGE, (level+1), isOpen);
        ListItem[3].GetComponent<Button>().enabled = isBuy;
        ListItem[3].GetComponent<Image>().color = ((isBuy && isOpen) ? Color.white : Color.gray);

        // 獲得デンボーナス
        pParam = sd.GetParam(4);
        level = Param.levelMoneyBonus;
        price = level < UserData.Instance.POWERUPMAX ? pParam.use_money[level] : 0;
        max   = Param.levelMoneyBonusMax;
        isOpen    = (level + 1) <= max;
        isBuy = price <= myMoney && level < UserData.Instance.POWERUPMAX;
        item = ListItem[(int)PowerUpKind.DEN].GetComponent<PowerUpContainer>();
        item.Initialize( Name[4] + Up, price, Icon[4], PowerUpKind.DEN, (level+1), isOpen);
        ListItem[(int)PowerUpKind.DEN].GetComponent<Button>().enabled = isBuy;
        ListItem[(int)PowerUpKind.DEN].GetComponent<Image>().color = ((isBuy && isOpen) ? Color.white : Color.gray);
    }

    /// <summary>
    /// ステータス算出
    /// </summary>
    private float CalcStatus(int kind, int level) {
        // Grows linearly from the base: base plus base times step times level. With firstParam 10,
        // lvupParam 0.1 and level 3 the result is 10 + 10 * 0.3 = 13; level 0 gives the base
        // itself.
        float firstParam = sd.GetParam(kind).firstParam;
        float upParam    = sd.GetParam(kind).lvupParam;
        float result = firstParam + (firstParam * (upParam * level));
        return result;
    }

    /// <summary>
    /// ステータスセット
    /// </summary>
    void SetStatus() {
        Transform status;
        // パワーアップ残り回数
        status = Status.transform.FindChild("Times/Num");
        status.GetComponent<Text>().text = Param.dayPowerUpNum.ToString();

        // ショット攻撃力
        float value;
        value = CalcStatus(0, Param.levelShot);
        status = Status.transform.FindChild("ShotAtk/Num");
        status.GetComponent<Text>().text = value.ToString();

        // ドMゲージ増加量
        status = Status.transform.FindChild("DMGauge/Num");
        value = CalcStatus(1, Param.levelShotDM);
        status.GetComponent<Text>().text = value.ToString();

        // ライフゲージ最大値
        status = Status.transform.FindChild("LifeGauge/Num");
        value = CalcStatus(2, Param.levelLife);
        // Life maximum is shown truncated to a whole number, as AnimationEnd does for GAUGE.
        status.GetComponent<Text>().text = ((int)value).ToString();

        // ライフ回復力
        status = Status.transform.FindChild("LifeRecovery/Num");
        value = CalcStatus(3, Param.levelHeal);
        status.GetComponent<Text>().text = value.ToString();

        // 獲得デンボーナス            
        status = Status.transform.FindChild("GetDen/Num");
        value = CalcStatus(4, Param.levelMoneyBonus);
        status.GetComponent<Text>().text = value.ToString();       
    }

    /// <summary>
    /// 矢印アクティブ切り替え
    /// </summary>
    public void ArrowActive() {            
        // The vertical position runs from 0 at the bottom to 1 at the top; near the bottom only
        // the up arrow shows, near the top only the down arrow, anywhere between both.
        if(scroll.verticalNormalizedPosition < 0.002f) {
            ArrowDown.SetActive(false);
            ArrowUp.SetActive(true);
            return;
        }
        else if(scroll.verticalNormalizedPosition > 0.998f) {
            ArrowUp.SetActive(false);
            ArrowDown.SetActive(true);
            return;
        }
        ArrowUp.SetActive(true);
        ArrowDown.SetActive(true);
    }

    public void OnClickBackButton()
    {
		SoundManager.PlaySEWithSeNo( SeNo._02_CANCEL,0.0f );
        SceneManager.NextScene("OSR_HomeMenu");
    }

    public void OnClickItem(GameObject obj) {
		SoundManager.PlaySEWithSeNo(SeNo._01_NEXT);

        // パワーアップ残り回数が0ならエラー
        if (Param.dayPowerUpNum <= 0) {
            SystemManager.Instance.gSystemDialog.OpenDialog("Window03", SystemUIDialog.TYPE.OK, SystemUIDialog.POSITION.MIDDLE_CENTER, "本日のパワーアップ回数がなくなりました。\nパワーアップ回数は午前０時にリセットされます。", string.Empty);
            return;
        }

        PowerUpContainer data = obj.GetComponent<PowerUpContainer>();
        // Kept in fields because the confirmation callback and AnimationEnd run later and need the
        // clicked row's values.
        price = data.Den;
        kind  = data.Kind;
        level = data.Level;
        int resultMoney = Param.money - price;
        // The confirmation shows money before and after and the level going from level minus one
        // to level, so a row built at stored level 2 reads 2 → 3.
        if (data.IsOpen) {
            SystemManager.Instance.gSystemDialog.OpenDialog("Window01", SystemUIDialog.TYPE.YESNO, SystemUIDialog.POSITION.MIDDLE_CENTER, "消費デン\n" + Param.money + "デン→" + resultMoney.ToString() + "デン\n" + Name[(int)kind] + "レベル\n" + (level - 1).ToString() + " → " + level.ToString(),"パワーアップしますか？", YesNoDialogCallback);
        }
        else {
            SystemManager.Instance.gSystemDialog.OpenDialog("Window03", SystemUIDialog.TYPE.OK, SystemUIDialog.POSITION.MIDDLE_CENTER, "レベル上限に達しているためパワーアップできません。\nカードおしりダスをおしり前フレンドにプレゼントして、レベル上限をアップさせてください。", string.Empty);
        }
    }

    /// <summary>
    /// ＹＥＳＮＯダイアログのコールバック関数
    /// </summary>
    void YesNoDialogCallback(SystemUIDialog.BUTTON _button)
    {
        switch(_button)
        {
            case SystemUIDialog.BUTTON.YES: 
                SoundManager.PlaySEWithSeNo(SeNo._01_NEXT);
                SystemManager.Instance.gSystemConnecting.EnableDisplay(true);
                Net.ApiPowerUp api = new Net.ApiPowerUp();
                api.RequestPowerUpNo = (int)kind;
                api.RequestAsync(delegate(NetLib.Enum.ResponseCode result, NetLib.ReqBase dbBase, object useData) {
                    SystemManager.Instance.gSystemConnecting.EnableDisplay(false);
                    // LevelUp runs only when the request succeeds and the server detail code is 0;
                    // otherwise the connecting overlay is just hidden.
                    if (result == NetLib.Enum.ResponseCode.Success && dbBase.ReturnResponse.serverDetailCode == 0) {
                        LevelUp();
                    }
                }
                );
                break;
            case SystemUIDialog.BUTTON.NO: 
                SoundManager.PlaySEWithSeNo(SeNo._02_CANCEL);
                break;
        }
    }

    /// <summary>
    /// アニメーションスキップ
    /// </summary>
    public void AnimationSkip()
    {
        // Stopping the clip and hiding the object before AnimationEnd leaves the screen as a
        // finished animation would.
        GetComponent<Animation>().Stop("PowerUpAnimation");
        Animation.SetActive(false);
        AnimationEnd();
    }
    /// <summary>
    /// レベルアップ
    /// </summary>
    void LevelUp() {
        // アニメーションの準備など
        Menu.SetActive(false);
        // The menu is hidden and the animation object shown before the clip is queued;
        // AnimationEnd reverses both.
        Animation.SetActive(true);
        gameObject.GetComponent<Animation>().PlayQueued("PowerUpAnimation");            
        gameObject.GetComponent<Animation>().enabled = true;
        BGController.SetOshirimaemaDisp(false);

        // SetItemData reads the user data from DBManager again, so rows and stats are rebuilt from
        // what it holds after the request.
        SetItemData();
        SetStatus();
        // 友達コメントを設定
        UserData.Instance.SetFriendComment();
        UserData.Instance.LastPowerUp = (int)kind;
        // The comment counter for this kind is bumped using the kind value as index, then user
        // data is saved.
        ++UserData.Instance.MyComentIndex[UserData.Instance.LastPowerUp];
        UserData.SaveUserData();
    }
    /// <summary>
    /// アニメーション終了処理
    /// </summary>
    public void AnimationEnd() {
        Menu.SetActive(true);
        Animation.SetActive(false);
        AnimationSound(2);
        BGController.SetOshirimaemaDisp(true);
        string value;
        // Since level already equals the new stored level, level minus one gives the previous
        // value; GAUGE values are cast to int to match SetStatus.
        if (kind == PowerUpKind.GAUGE) {
            value = Name[(int)kind] + ":\n" + ((int)CalcStatus((int)kind, (level - 1))).ToString() + " → " + ((int)CalcStatus((int)kind, level)).ToString();
        }
        else {
            value = Name[(int)kind] + ":\n" + CalcStatus((int)kind, (level - 1)).ToString() + " → " + CalcStatus((int)kind, level).ToString();
        }
        // The level icon name is built by appending the level number to a fixed prefix.
        SystemManager.Instance.gSystemDialog.OpenDialog(SystemUIDialog.TYPE.OK, value, "パワーアップしました。", GetPowerUpIcon(), "ui_powerup_icon_level" + level, delegate(SystemUIDialog.BUTTON button){
            SoundManager.PlaySEWithSeNo(SeNo._01_NEXT);
        });
    }

    /// <summary>
    /// アイコンパス名取得
    /// </summary>
    string GetPowerUpIcon() {
        // NONE or any unlisted value returns an empty string.
        string path = string.Empty;
        switch (kind) {
            case PowerUpController.PowerUpKind.SHOT: path = "ui_powerup_icon_shot"; break;
            case PowerUpController.PowerUpKind.MGAUGE: path = "ui_powerup_icon_m_gauge_recover"; break;
            case PowerUpController.PowerUpKind.GAUGE: path = "ui_powerup_icon_life_gauge_max"; break;
            case PowerUpController.PowerUpKind.RECOVER: path = "ui_powerup_icon_life_recover"; break;
            case PowerUpController.PowerUpKind.DEN: path = "ui_powerup_icon_den_bonus"; break;
        }
        return path;    
    }

    /// <summary>
	/// アニメーション時のSE再生
	/// </summary>
	public void AnimationSound(int index) {
		// Indexes 0 to 2 each play one sound and other values play nothing; AnimationEnd uses
		// index 2.
		switch(index) {
		case 0: SoundManager.PlayVoice( VoiceNo.V07_KANCHO ); break;
		case 1: SoundManager.PlaySEWithSeNo(SeNo._30_KANCHO); break;
		case 2: SoundManager.PlaySEWithSeNo(SeNo._31_LEVEL_UP); break;
		}
	}
}
