/*
 * Shows the climax combo count as digit sprites under a root that slides in from an offset when a
 * combo starts and slides out a second after the count drops to zero. Update reads ActorManager's
 * count each frame, rebuilds the digits only when it changes, and starts one of two sine-shaped
 * pops. UpdateScaleRoot, UpdateScale and UpdateRootTrans then advance those animations every
 * frame. lastComboCnt carries the previous frame's count so that changes can be detected.
 */
using UnityEngine;
using UnityEngine.UI;

public class ComboCounterController : MonoBehaviour {

    // シングルトンインスタンス　他のクラスから [ Singleton.Instance ]　でアクセスできるようになる
    private static ComboCounterController _instance = null;
    public static ComboCounterController Instance {
        get {
            if (null == _instance) {
                _instance = FindObjectOfType(typeof(ComboCounterController)) as ComboCounterController;

                if (null == _instance) {
                    throw new System.Exception("ComboCounterControllerオブジェクトがシーン中に存在しません");
                }
            }

            return _instance;
        }
    }

    [SerializeField]
    Sprite[] numSprite;

    [SerializeField]
    RectTransform rootTransform;

    [SerializeField]
    RectTransform numRootTransform;

    [SerializeField]
    Image[] numImage;

	[SerializeField]
	Image koImage;

    const float MoveTime = 0.25f;

    int lastComboCnt;
	float scaleTimerRoot;
	bool scalingRoot;
	float scaleTimer;
	bool scaling;

    float rootWaitTimer;

    float rootPosition = 1.0f;

    readonly Vector3 DisappearRootPosition = new Vector3(400, 0, 0);

    // Update is called once per frame
    void Update () {
        if( 0 < ActorManager.Instance.ClimaxComboCnt ) {
            if( lastComboCnt != ActorManager.Instance.ClimaxComboCnt ) {
				// The first hit and every tenth hit pop the whole counter, and other hits pop only
				// the ones digit.
				if((ActorManager.Instance.ClimaxComboCnt %10 == 0) || (ActorManager.Instance.ClimaxComboCnt == 1)) {
					scaleTimerRoot = 0.0f;
					scalingRoot = true;
				} else {
					scaleTimer = 0.0f;
					scaling = true;
				}

                int num = ActorManager.Instance.ClimaxComboCnt;

                // 9999以上は必ず9999にする　負数は0
                if(num> Defines.ClimaxComboCntMax) {
                    num = Defines.ClimaxComboCntMax;
                }else if(num<0) {
                    num = 0;
                }

                // Digits are filled from the right, with the ones digit in numImage[0]: 305 has
                // length 3, so index 0 takes "5", index 1 takes "0", index 2 takes "3", and the
                // remaining images are hidden.
                int numLength = num.ToString().Length;

                for( int i = 0; i < numImage.Length; ++i ) {

                    if( i < numLength ) {
                        int n = 0;
                        int.TryParse( num.ToString().Substring( numLength - i - 1, 1 ), out n );
                        numImage[i].sprite = numSprite[n];
                        numImage[i].SetNativeSize();

                        numImage[i].gameObject.SetActive( true );
                    }
                    else {
                        numImage[i].gameObject.SetActive( false );
                    }
                }

				koImage.gameObject.SetActive (true);
            }
        }
        else {
            if( lastComboCnt != 0 ) {
                // Set only on the frame the count falls to zero, which delays the slide-out by one
                // second.
                rootWaitTimer = 1.0f;
            }
        }

        lastComboCnt = ActorManager.Instance.ClimaxComboCnt;
        UpdateScaleRoot ();
        UpdateScale ();
        UpdateRootTrans();
    }
	
	void UpdateScaleRoot() {
		if (!scalingRoot) {
			return;
		}

		scaleTimerRoot += Time.deltaTime * 6.0f;
		// At 6 radians per second the pop takes about 0.52 s and peaks at scale 2 at PI/2;
		// clamping at PI holds the scale back at about 1.
		if (scaleTimerRoot > Mathf.PI) {
			scaleTimerRoot = Mathf.PI;
		}

		float sc = Mathf.Sin(scaleTimerRoot);
		rootTransform.localScale = Vector3.one + Vector3.one * sc;
	}

	void UpdateScale() {
		if (!scaling) {
			return;
		}

		scaleTimer += Time.deltaTime * 20.0f;
		if (scaleTimer > Mathf.PI) {
			scaleTimer = Mathf.PI;
		}

		// Faster and smaller than the root pop, taking about 0.16 s and peaking at scale 1.5.
		float sc = Mathf.Sin(scaleTimer) * 0.5f;

		numImage[0].rectTransform.localScale = Vector3.one + Vector3.one * sc;
	}

    void UpdateRootTrans() {
        Vector3 pos = rootTransform.localPosition;
        
        // パーツ表示
        if( 0 < ActorManager.Instance.ClimaxComboCnt ) {
            // A rootPosition of 1 is the offset (400, 0, 0) and 0 is the origin; it starts at 1,
            // and each slide takes MoveTime seconds.
            if( rootPosition > 0.0f ) {
                rootPosition -= (Time.deltaTime / MoveTime);
                if( rootPosition < 0 ) {
                    rootPosition = 0;
                }

                rootTransform.localPosition = Vector3.Slerp( Vector3.zero, DisappearRootPosition, rootPosition );
            }
        }
        // パーツ非表示
        else {
            if( rootWaitTimer > 0.0f ) {
                rootWaitTimer -= Time.deltaTime;

                // 待機中は何もせずに抜ける
                return;
            }

            if( rootPosition < 1.0f ) {
                rootPosition += (Time.deltaTime / MoveTime);
                if( rootPosition > 1 ) {
                    rootPosition = 1;
                }

                rootTransform.localPosition = Vector3.Slerp( Vector3.zero, DisappearRootPosition, rootPosition );
            }
        }
    }
}
