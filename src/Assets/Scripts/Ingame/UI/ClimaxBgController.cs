/*
 * Drives the climax background: bgRender[0] is a curtain that fades with the climax state, and
 * bgRender[1] repeats an expanding, fading wave whose speed and size step up with the climax combo
 * count. SetClimax sets the state, and Update eases the shared fadeAlpha toward it and hides both
 * renderers once it reaches zero.
 */
using UnityEngine;


public class ClimaxBgController : MonoBehaviour {

    // シングルトンインスタンス　他のクラスから [ Singleton.Instance ]　でアクセスできるようになる
    private static ClimaxBgController _instance = null;
    /// <summary>
    /// Found lazily in the scene on first access and cached; throws if no instance exists.
    /// </summary>
    public static ClimaxBgController Instance {
        get {
            if(null == _instance) {
                _instance = FindObjectOfType( typeof( ClimaxBgController ) ) as ClimaxBgController;
                
                if(null == _instance) {
                    throw new System.Exception( "ClimaxBgControllerオブジェクトがシーン中に存在しません" );
                }
            }

            return _instance;
        }
    }

    [SerializeField]
    SpriteRenderer[] bgRender;

    bool isClimax;
    float timer;
    float fadeAlpha;
    float fadeSpeed = 0.5f;
    float scaleMax = 0.5f;

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // イベントポーズ時更新無し
        if( EventManager.IsEventPause ) {
            return;
        }

        if( isClimax ) {
            // Changes by 2 per second, so a full fade in or out takes half a second.
            fadeAlpha += Time.deltaTime * 2;
            if( fadeAlpha > 1 ) {
                fadeAlpha = 1;
            }
        }
        else {
            fadeAlpha -= Time.deltaTime * 2;
            if( fadeAlpha < 0 ) {
                fadeAlpha = 0;
            }
        }

        // 暗幕
        Color c = Color.white;
        c.a = fadeAlpha;
        bgRender[0].color = c;

        timer += Time.deltaTime * fadeSpeed;
        if( timer > 1.0f ) {
            timer = 0;

            //--- 次の波のための初期化 ---//
            // 速度
            fadeSpeed = 0.5f;
            // Integer division steps the speed by tens: combo 37 gives 0.5 + 3 * 0.1 = 0.8, and
            // the new value only applies once the current wave ends.
            fadeSpeed += ( ActorManager.Instance.ClimaxComboCnt / 10 ) * 0.1f;
            if( fadeSpeed >= 3 ) {
                fadeSpeed = 3;
            }

            // スケールMax
            scaleMax = 0.5f;
            scaleMax += ( ActorManager.Instance.ClimaxComboCnt / 10 ) * 0.1f;
            if( scaleMax >= 3 ) {
                scaleMax = 3;
            }
        }

        float rate = timer;

        // アルファ
        Color ca = Color.white;
        // At rate 0.5 and scaleMax 0.8, the wave is drawn at half of fadeAlpha and at scale 1.4.
        ca.a = ( 1 - rate ) * fadeAlpha;
        bgRender[1].color = ca;

        // サイズ
        bgRender[1].transform.localScale = Vector3.one * ( 1 + rate * scaleMax );


        bool sw = false;

        if (fadeAlpha > 0) {
            sw = true;
        }

        bgRender[0].gameObject.SetActive( sw );
        bgRender[1].gameObject.SetActive( sw );
    }

    public void SetClimax(bool sw) {
        // Turning climax on restarts the wave from zero, while turning it off leaves the timer
        // running so the fade-out continues.
        if (isClimax != sw) {
            if (sw) {
                // 切り替わり時に初期化
                timer = 0;
            }
            else {
            }

            isClimax = sw;
        }
    }
}
