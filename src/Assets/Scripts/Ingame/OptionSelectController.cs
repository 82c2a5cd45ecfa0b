/*
 * Shows a profile page and a friend list, then lets the player pick up to two friends as sortie
 * options before starting a battle. Start fills the profile texts and the title and comment, then
 * builds one list row for each friend number the stored friend data marks as a friend. Tapping a
 * row toggles its Push flag, and the confirmation dialog opens once two rows are pushed or when
 * Start is pressed. Choosing YES copies the pushed characters into the two static fields and loads
 * the ingame scene, while NO clears every push and both statics.
 */
using UnityEngine;
using UnityEngine.UI;
using Net;
using NetLib.Enum;

public class OptionSelectController : MonoBehaviour {    

    [SerializeField]                 
    FHBManager manager;
    [SerializeField]
    Text Name;
    [SerializeField]
    Text Age;
    [SerializeField]
    Text Mater;
    [SerializeField]
    Text Favorite;
    [SerializeField]
    Text Hip;
    [SerializeField]
    Text SelfIntroduction;
    [SerializeField]
    Text Title;
    [SerializeField]
    Text Coment;
    public string[] Ability;


    [SerializeField]
    GameObject MyPage;
    [SerializeField]
    GameObject SignUpList;              
    
    [SerializeField]
    GameObject List;                   
    [SerializeField]
    GameObject Item;                   
    [SerializeField]
    GameObject Content;                 

    /// <summary>
    /// Static so the chosen characters outlive this scene. SetFriendList and ResetOption set both
    /// to NONE, and SetOption fills them in row order.
    /// </summary>
    public static ActorOption.option_character selectOption1 = ActorOption.option_character.NONE;
    public static ActorOption.option_character selectOption2 = ActorOption.option_character.NONE;

    // Use this for initialization
    void Start () {

     SetMyPage();
     SetComent();
     SetFriendList();
   
    }

  
    //プロフィールをセットする
    void SetMyPage() {
        // Only the first profile entry is shown, so an empty array would throw here.
        FHBManager.Profile[] profile = manager.GetProfile();
        Name.text = profile[0].name;
        Age.text = profile[0].age;
        Mater.text = profile[0].mater;
        Favorite.text = profile[0].favorite + " " + profile[0].things;
        Hip.text = profile[0].hip;
        SelfIntroduction.text = profile[0].introduction;
    }

    //コメントとタイトルをセットする
    void SetComent() {
        FHBManager.Coment[] coment = manager.GetComent();
        int index = UserData.Instance.LastPowerUp;        
        // Example: a stored index of 13 gives (13 - 1) % 10 = 2, and a stored index of 0 gives -1,
        // because C# keeps the dividend's sign in a remainder.
        int no = (UserData.Instance.MyComentIndex[index] - 1) % 10;

        // For power-up index 5 the value is reduced again to the range 0–4, so 7 becomes 2.
        if (index == 5) {
            no = no % 5;
        }

        // Catches the -1 produced by a stored index of 0 and falls back to the first title and
        // comment.
        if (no < 0) {
            no = 0;
        }

        Title.text = coment[index].title[no];
        Coment.text = coment[index].coment[no];
        
    }
  

    //フレンド一覧(SignUpList)をセットする
    void SetFriendList() {
        // Clears any earlier selection whenever the list is rebuilt at Start.
        selectOption1 = ActorOption.option_character.NONE;
        selectOption2 = ActorOption.option_character.NONE;
        DD_UserHipFriend UserHipFriend = ((DD_UserHipFriend)DBManager.Instance.GetDD(DBManager.DDDef.UserHipFriend));
        int pos = 0;
        // The friend number num, not unitIdx, indexes friendGood and is handed to the row, so each
        // row knows its friend number.
        for (int num = 0; num < Defines.OsmFriendNum; num++) {
            int unitIdx = (int)Defines.FriendId2CharaNo(num);

            if (UserHipFriend.IsFriend(unitIdx)) {
                GameObject obj = Instantiate(Item) as GameObject;

                obj.SetActive(true);

                Transform objTransform = obj.transform;
                objTransform.SetParent(Content.transform);
                // pos counts only the rows actually placed, so rows pack 130 units apart with no
                // gaps. The third shown friend sits at y = -260.
                objTransform.localPosition = new Vector2(0, -(pos * 130));
                objTransform.localScale = Vector2.one;

                FHBManager.Replay reply = manager.GetReplay(UserData.Instance.friendGood[num], num);

                objTransform.GetComponent<FriendListContainer>().Initialize(num, reply, UserData.Instance.friendGood[num]);

                // The button is switched on only for friends whose friendGood flag is set;
                // otherwise it keeps the state it had when instantiated.
                if (UserData.Instance.friendGood[num]) {
                    obj.GetComponent<Button>().enabled = true;
                }
                pos += 1;
            }
        }
           
        // The content height matches the rows exactly so the scroll area fits them. Four friends
        // give a height of 520.
        Content.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(100, pos * 130);
    }

    //Startボタン
    public void OnPressedButtonStart() {
        SoundManager.PlaySEWithSeNo(SeNo._01_NEXT, 0f, 1f, false, false);
        int cnt = 0;
        // Holds the Character of each pushed row in child order, and cnt tells the dialog how many
        // slots are filled.
        int[] selectOptions = new int[2];

        Transform t = List.transform.FindChild("Content");
        for (int i = 0; i < t.childCount; i++) {
            Transform t2 = t.GetChild(i);
            FriendListContainer container = t2.GetComponent<FriendListContainer>();
            if (container.Push == true) {
                selectOptions[cnt] = (int)container.Character;                
                Debug.Log(selectOptions[cnt]);
                cnt++;
            }
        }
        // Opens the dialog whatever cnt is, so the player can confirm with zero or one friend
        // chosen.
        SystemManager.Instance.gSystemDialog.OpenOptionDialog(cnt, selectOptions, ToFriendSelectDialog);
    }

    //×ボタン
    public void OnClickCloseButton() {
        SoundManager.PlaySEWithSeNo(SeNo._02_CANCEL, 0f, 1f, false, false);
        SceneManager.NextScene("OSR_HomeMenu");
    }

    //マイページへ戻るボタン
    public void OnClikcHomeButton() {
        SoundManager.PlaySEWithSeNo(SeNo._02_CANCEL, 0f, 1f, false, false);
        MyPage.SetActive(true);
        SignUpList.SetActive(false);
    }

    //Generalボタン
    public void OnPressedWindow(GameObject window) {
        SoundManager.PlaySEWithSeNo(SeNo._01_NEXT, 0f, 1f, false, false);
        window.SetActive(false);
    }

    //フレンド一覧へ
    public void OnPressedSignUpListButton() {
        SoundManager.PlaySEWithSeNo(SeNo._01_NEXT, 0f, 1f, false, false);
        MyPage.SetActive(false);
        SignUpList.SetActive(true);
       
    }
   
    //フレンドを選んだときに呼ばれる関数
    public void OnClickFriend(GameObject obj) {
        FriendListContainer flist = obj.GetComponent<FriendListContainer>();
        // Flips the row's selection and plays the next sound on select or the cancel sound on
        // deselect.
        flist.Push = (flist.Push) ? false : true;
        if (flist.Push) {
            SoundManager.PlaySEWithSeNo(SeNo._01_NEXT, 0f, 1f, false, false);
        }
        else {
            SoundManager.PlaySEWithSeNo(SeNo._02_CANCEL, 0f, 1f, false, false);
        }

        // Rescans every row after the toggle so the count reflects the new state.
        int cnt = 0;
        int[] selectOptions = new int[2];
        Transform t = List.transform.FindChild("Content");
        for (int i = 0; i < t.childCount; i++) {
            Transform t2 = t.GetChild(i);
            FriendListContainer container = t2.GetComponent<FriendListContainer>();
            if (container.Push == true) {
                selectOptions[cnt] = (int)container.Character;
                Debug.Log(selectOptions[cnt]);
                cnt++;
            }
        }
        // The dialog opens on its own as soon as a second row is pushed.
        if (cnt >= 2) {
            SystemManager.Instance.gSystemDialog.OpenOptionDialog(cnt, selectOptions, ToFriendSelectDialog);   // 確認ポップアップ表示
        }
    }

    /// <summary>
    /// Callback for both dialog openings. YES starts the battle and NO undoes the selection.
    /// </summary>
    private void ToFriendSelectDialog(SystemUIDialog.BUTTON _button) {
        switch (_button) {
            case SystemUIDialog.BUTTON.YES:
                // イベント日付
                if (Stage_Result_Data.IsEvent && NetLib.Util.NowTime >= Stage_Result_Data.EventEndDate) {
                    // An event that has already reached its end date shows an OK dialog and
                    // returns to the home menu, without setting options or starting the battle.
                    SystemManager.Instance.gSystemDialog.OpenDialog("Window01", SystemUIDialog.TYPE.OK, SystemUIDialog.POSITION.TOP_CENTER,
                    "このイベントは既に終了しています。", "イベント終了", (SystemUIDialog.BUTTON button) => {
                        SoundManager.PlaySEWithSeNo(SeNo._01_NEXT, 0f, 1f, false, false);
                        SceneManager.NextScene("OSR_HomeMenu");
                    });
                    return;
                }
                
                // Fills the statics before any scene change.
                SetOption();
                SoundManager.PlaySEWithSeNo(SeNo._00_START, 0f, 1f, false, false);
                // Turns on the mask and the loading display, which stay up while the request is
                // pending or the scene loads.
                SystemManager.Instance.gSystemMask.EnableDisplay(true);
                SystemManager.Instance.gSystemNowLoading.EnableDisplay(true);
                if (MainSystem.Instance.IS_DEMO) {
                    SceneManager.NextScene("OSR_Ingame");
                } else {
                    // RequestQuestNo carries the event ID during an event and 0 otherwise.
                    ApiBattleStart data = new ApiBattleStart();
                    if (Stage_Result_Data.IsEvent) {
                        data.RequestQuestNo = Stage_Result_Data.EventID;
                    } else {
                        data.RequestQuestNo = 0;
                    }
                    // The callback ignores the result code and moves to the ingame scene for every
                    // response.
                    data.RequestAsync((NetLib.Enum.ResponseCode result, NetLib.ReqBase dbBase, object userData) => {
                        HomeMenuController.DispTips = true;
                        SceneManager.NextScene("OSR_Ingame");
                    }, null);
                }
                break;
            case SystemUIDialog.BUTTON.NO:
                SoundManager.PlaySEWithSeNo(SeNo._02_CANCEL, 0f, 1f, false, false);
                // Clears all pushes so the dialog does not reopen until two rows are picked again.
                ResetOption();
                break;
        }
    }

    
    //選んだフレンドを出撃オプションにセットする
    void SetOption() {

        Transform t = List.transform.FindChild("Content");
        for (int i = 0; i < t.childCount; i++) {
            Transform t2 = t.GetChild(i);
            FriendListContainer container = t2.GetComponent<FriendListContainer>();
            if (container.Push == true) {
                // Each pushed row fills the first empty slot. Rows after both slots are filled are
                // ignored, so the statics must already be NONE before this runs.
                if (selectOption1 == ActorOption.option_character.NONE) {
                    selectOption1 = container.Character;
                }
                else if (selectOption2 == ActorOption.option_character.NONE) {
                    selectOption2 = container.Character;
                }
            }
        }
    }
   
    //選んだフレンドの情報をリセットする
    void ResetOption() {
        

        // Unpushes every row, then clears both statics below.
        Transform t = List.transform.FindChild("Content");
        for (int i = 0; i < t.childCount; i++) {
            Transform t2 = t.GetChild(i);
            FriendListContainer container = t2.GetComponent<FriendListContainer>();
            if (container.Push == true) {
                    container.Push = false;
            }
        }

        selectOption1 = ActorOption.option_character.NONE;
        selectOption2 = ActorOption.option_character.NONE;
        
    }
}
