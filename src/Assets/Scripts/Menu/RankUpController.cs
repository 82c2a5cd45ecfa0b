/*
 * Plays an animated rank-change panel. Play starts a timed sequence: the panel fades in, and after
 * one second two rank entries swap places while a spectator slides in, radiation images scale up
 * and an ornament fills. One second later the OK button appears. Each animation is its own
 * coroutine stepped by Time.deltaTime, while Update spins the radiation images every frame and
 * bobs the spectator once spectatorAppeared is set. The mask button skips the sequence by stopping
 * all coroutines and snapping everything to its end state; the OK button fades the panel out and
 * deactivates it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class RankUpController : MonoBehaviour
{
    [SerializeField]
    CanvasGroup MyCanvasGroup;

    [SerializeField]
    Image ImageRadiation1;

    [SerializeField]
    Image ImageRadiation2;

    [SerializeField]
    Image ImageOrnament;

    [SerializeField]
    Transform RankU;

    [SerializeField]
    Transform RankD;

    [SerializeField]
    Transform Spectator;

    [SerializeField]
    Text[] RankText;

    [SerializeField]
    Text[] NameText;

    [SerializeField]
    Image[] FaceImage;

    [SerializeField]
    Text[] ScoreText;

    [SerializeField]
    GameObject MaskButton;

    [SerializeField]
    GameObject OKButton;

    /// <summary>
    /// Set at the end of AppearSpectator, or by a skip, so that the Update bob only starts after
    /// the slide-in has placed the spectator.
    /// </summary>
    bool spectatorAppeared;

    float spectatorParam;


    public void Play()
    {
        StartCoroutine(RankChangeEffect());
    }

    /// <summary>
    /// The two one-second waits only delay the next steps. The effects started in the middle run in
    /// parallel and end within about 0.63 seconds, so they finish before OK shows.
    /// </summary>
    IEnumerator RankChangeEffect()
    {
        SoundManager.PlaySEWithSeNo(SeNo._36_CARD_RESULT1);
        MaskButton.SetActive(true);

        StartCoroutine(Appear());
        yield return new WaitForSeconds(1f);

        SoundManager.PlaySEWithSeNo(SeNo._14_PICKUP_ENERGY);

        StartCoroutine(ChangeRank());
        StartCoroutine(AppearSpectator());

        StartRadiation();
        StartCoroutine(UpdateOrnament());

        yield return new WaitForSeconds(1f);

        OKButton.SetActive(true);
    }

    void Start()
    {
    }

    void Update()
    {
        // Runs every frame, even before StartRadiation activates the radiation parent, so the
        // rotation keeps accumulating.
        UpdateRadiation();
        UpdateSpectator();
    }

    void StartRadiation()
    {
        ImageRadiation1.transform.parent.gameObject.SetActive(true);
        StartCoroutine(RadiationScaling());
    }

    /// <summary>
    /// Grows from 0 to 1.2 at 2 per second, taking 0.6 seconds. The clamp makes the final frame
    /// land exactly on 1.2, the same scale the skip path sets.
    /// </summary>
    IEnumerator RadiationScaling()
    {
        float scale = 0f;

        while (scale < 1.2f)
        {
            scale += Time.deltaTime * 2f;

            if (scale > 1.2f) scale = 1.2f;

            ImageRadiation1.transform.localScale = new Vector3(scale, scale, 1f);
            ImageRadiation2.transform.localScale = new Vector3(scale, scale, 1f);

            yield return null;
        }
    }

    /// <summary>
    /// Both images turn at 90 degrees per second in opposite directions, giving counter-rotating
    /// rays.
    /// </summary>
    void UpdateRadiation()
    {
        float rot = ImageRadiation1.transform.localRotation.eulerAngles.z;

        rot += Time.deltaTime * 90f;

        ImageRadiation1.transform.localRotation = Quaternion.Euler(0, 0, rot);

        rot = ImageRadiation2.transform.localRotation.eulerAngles.z;

        rot -= Time.deltaTime * 90f;

        ImageRadiation2.transform.localRotation = Quaternion.Euler(0, 0, rot);
    }

    void UpdateSpectator()
    {
        if (!spectatorAppeared)
        {
            return;
        }

        spectatorParam += Time.deltaTime * 15f;

        // Bobs 5 units around y = -92, the slide-in end point. The phase advances 15 radians per
        // second, so one cycle takes about 0.42 seconds.
        Vector3 localPos = new Vector3(0, -92f + Mathf.Sin(spectatorParam) * 5f, 0);

        Spectator.localPosition = localPos;
    }

    IEnumerator Appear()
    {
        MyCanvasGroup.alpha = 0f;

        // At 4 per second the fade takes about 0.25 seconds.
        while (MyCanvasGroup.alpha < 1f)
        {
            MyCanvasGroup.alpha += Time.deltaTime * 4f;
            yield return null;
        }
    }

    IEnumerator Disappear()
    {
        while (MyCanvasGroup.alpha > 0f)
        {
            MyCanvasGroup.alpha -= Time.deltaTime * 4f;
            yield return null;
        }

        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// t runs from 0 to pi at 5 per second, about 0.63 seconds. RankU moves from y -80 to 80 and
    /// RankD the reverse. At t = pi/2 both sit at y 0 with scales 1.2 and 0.8, so one entry appears
    /// to pass in front of the other. The x terms multiply by zero and stay at 0.
    /// </summary>
    IEnumerator ChangeRank()
    {
        float t = 0f;
        bool end = false;

        while (!end)
        {
            t += Time.deltaTime * 5f;

            if (t >= Mathf.PI)
            {
                end = true;
                t = Mathf.PI;
            }

            //rank u
            Vector3 localPos = new Vector3(-Mathf.Sin(t) * 0f, -80f + 160f * (t / Mathf.PI), 0);

            RankU.localPosition = localPos;

            RankU.localScale = new Vector3(1f + Mathf.Sin(t) * 0.2f, 1f + Mathf.Sin(t) * 0.2f, 1);

            //rank d
            localPos = new Vector3(Mathf.Sin(t) * 0f, 80f - 160f * (t / Mathf.PI), 0);

            RankD.localPosition = localPos;

            RankD.localScale = new Vector3(1f - Mathf.Sin(t) * 0.2f, 1f - Mathf.Sin(t) * 0.2f, 1);


            yield return null;
        }
    }

    IEnumerator AppearSpectator()
    {
        float t = 1f;
        bool end = false;

        while (!end)
        {
            t -= Time.deltaTime * 2f;

            if (t <= 0f)
            {
                t = 0;
                end = true;
            }

            // t goes from 1 to 0 in 0.5 seconds, moving y from -500 up to -92.
            Vector3 localPos = new Vector3(0, -92f - t * 408f, 0);

            Spectator.localPosition = localPos;

            yield return null;
        }

        spectatorAppeared = true;
    }

    IEnumerator UpdateOrnament()
    {
        ImageOrnament.fillAmount = 0f;

        while (ImageOrnament.fillAmount < 1f)
        {
            ImageOrnament.fillAmount += Time.deltaTime * 3f;

            yield return null;
        }
    }

    public void OnClickButton()
    {
        SoundManager.PlaySEWithSeNo(SeNo._01_NEXT);

        StartCoroutine(Disappear());
    }

    public void OnClickMaskButton()
    {
        // Once OK is showing, the sequence is finished or was already skipped, so a tap does
        // nothing.
        if (OKButton.activeSelf) return;

        SoundManager.PlaySEWithSeNo(SeNo._01_NEXT);

        // Stops RankChangeEffect and every running animation before the values below overwrite
        // them. These values match the frames each coroutine ends on.
        StopAllCoroutines();

        MyCanvasGroup.alpha = 1f;

        OKButton.SetActive(true);

        float s = 1.2f;

        ImageRadiation1.transform.parent.gameObject.SetActive(true);
        ImageRadiation1.transform.localScale = new Vector3(s, s, 1f);
        ImageRadiation2.transform.localScale = new Vector3(s, s, 1f);

        RankU.localPosition = new Vector3(0, 80, 0);
        RankU.localScale = Vector3.one;

        RankD.localPosition = new Vector3(0, -80, 0);
        RankD.localScale = Vector3.one;

        Spectator.localPosition = new Vector3(0, -92, 0);

        spectatorAppeared = true;

        ImageOrnament.fillAmount = 1f;
    }

    /// <summary>
    /// index selects the same entry in the RankText, ScoreText and NameText arrays.
    /// </summary>
    public void SetRankData(int index, int rank, int score, string name)
    {
        RankText[index].text = rank.ToString();
        ScoreText[index].text = score.ToString();
        NameText[index].text = name;
    }

    public IEnumerator SetRankFace(int index, string facebookID)
    {
        string url = "http://graph.facebook.com/" + facebookID;

        url += "/picture";

        WWW textureWWW = new WWW(url);

        yield return textureWWW;

        if (textureWWW == null || !string.IsNullOrEmpty(textureWWW.error))
        {
            FaceImage[index].enabled = false;
        }
        else
        {
            // Takes the 50 by 50 pixel region at the texture's bottom-left corner, with the pivot
            // also at the bottom-left.
            FaceImage[index].sprite = Sprite.Create(textureWWW.texture, new Rect(0, 0, 50, 50), Vector2.zero);
        }
        // Disposed on both paths once the texture or error has been read.
        textureWWW.Dispose();
    }
}
