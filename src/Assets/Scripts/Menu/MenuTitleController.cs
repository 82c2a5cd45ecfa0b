/*
 * Runs the title screen: a four-part scripted intro animated frame by frame in Update, then the
 * title buttons and the login flows they start. Update moves currentSequence through the parts
 * using introTimer, which each part resets to zero when it hands over. OnSkipIntroButton jumps
 * straight to END, and the last logo state calls it too, so skipping and watching to the end leave
 * the same button layout. The start button runs FirstLogin or Login as a coroutine. Both wait on
 * dialog and network callbacks by polling local flags each frame, load master data through LoadSD
 * and then resources, and finish by changing scene. Facebook session events start Inheriting,
 * whose isInherit flag is read by the next Login.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Prime31;
using NetLib;
using Net;
using UnityEngine.Advertisements;

public class MenuTitleController : MonoBehaviour
{
	//intro

	enum introSequence
	{
		/// <summary>
		/// Parts advance with += 1, so this order is the playback order; END is only ever assigned
		/// directly, never reached by incrementing.
		/// </summary>
		PART1,PART2,PART3,PART4,END = 255
	}

	/// <summary>
	/// Which intro part Update animates; Update does nothing once this is END.
	/// </summary>
	private introSequence currentSequence = introSequence.PART1;

	/// <summary>
	/// Set in the inspector; Start writes the app version into it with a "Ver." prefix.
	/// </summary>
	[SerializeField]
	private Text _versionText;

	//----------------------------

	private Image page1BG;
	/// <summary>
	/// The red overlay pulses in Part1; its alpha and position both come from cos and sin of
	/// redBGcounter.
	/// </summary>
	private Image part1BGred;
	/// <summary>
	/// Phase angle for the red pulse. It starts at 110 in Start and grows by 3 per second between 2
	/// and 16 seconds of Part1.
	/// </summary>
	private float redBGcounter;

	private Image[] textLines; 
	/// <summary>
	/// One alpha per Part1 text line, kept apart from the Image colour so it can be raised or
	/// lowered and clamped to 0..1 each frame.
	/// </summary>
	private float[] textLineAlpha; //animation lines transparency

	//----------------------------

	private Image_Animation thunderAnimation;

	//----------------------------

	private Transform cloudLayer;
	/// <summary>
	/// Scrolls faster than cloudLayer (1400 against 1000 units per second) and is faded in to half
	/// alpha, which gives the parallax.
	/// </summary>
	private Transform cloudLayer2; //alternating cloud paralax layer

	//----------------------------

	private Image[] textLines2; 
	/// <summary>
	/// Same role as textLineAlpha, for the twelve Part2 lines.
	/// </summary>
	private float[] textLineAlpha2; //animation lines transparency

	//----------------------------

	private int bumFrontPose;
	/// <summary>
	/// bumFrontPose picks the Part2 sub-animation (0, then 1, then 2). bumFrontCounter is reused:
	/// elapsed seconds in poses 0 and 1, a speed in units per second in pose 2.
	/// </summary>
	private float bumFrontCounter;
	private Transform bumFrontTrans;
	/// <summary>
	/// Child of bumFrontTrans. Pose 2 sways it around its parent while the parent itself travels,
	/// so the two motions add.
	/// </summary>
	private Transform bumFrontWobbleTrans;
	private Image bumFrontSprite;

	//----------------------------

	private Transform part3;
	/// <summary>
	/// Part3 slides these two images into place, then fades them out together.
	/// </summary>
	private Image line1;
	private Image line2;

	//----------------------------

	private Transform titleLogoContainer;
	private Transform titleLogo;
	/// <summary>
	/// Sub-state of Part4, stepped from 0 to 3; state 3 ends the intro.
	/// </summary>
	private int logoState;

	//----------------------------

	private float introTimer = 0f;
	/// <summary>
	/// Update returns early until Start has looked up every object it animates.
	/// </summary>
	private bool isInit = false;
	/// <summary>
	/// Makes LoadSD load master data only once per controller; the cache-clear dialog in
	/// OnClickVersionButton sets it back to false to force a reload.
	/// </summary>
	private bool sdLoaded = false;

	/// <summary>
	/// Keeps the last name typed, so after a rejected name NameInput reopens the window with it
	/// filled in.
	/// </summary>
	private string inputName = string.Empty;
	/// <summary>
	/// nameInputOk and nameInputCancel are set by NameInput and read by the retry loop in
	/// FirstLogin; when both stay false, FirstLogin asks for a name again.
	/// </summary>
	private bool nameInputOk = false;
	private bool nameInputCancel = false;

	/// <summary>
	/// Looked up lazily the first time the god-mode button is pressed, then cached.
	/// </summary>
	private Text godModeButtonTxt = null;
	/// <summary>
	/// Cached result of CheckEvent; -1 means no running event has been found yet, so the scan runs
	/// again on the next call.
	/// </summary>
	private int _eventId = -1;
	/// <summary>
	/// Set by Inheriting when the server confirms a takeover; Login reads it once, builds the
	/// friend notice and clears it.
	/// </summary>
	private bool isInherit = false;

	/// <summary>
	/// Demo builds hide the Facebook, takeover, adcrops and version buttons before the first frame.
	/// </summary>
	void Awake()
	{
		if (MainSystem.Instance.IS_DEMO == true)
		{
			transform.FindChild("Buttons/FacebookLoginButton").gameObject.SetActive (false);
			transform.FindChild("Buttons/FacebookLogoutButton").gameObject.SetActive (false);
			transform.FindChild("Buttons/InheritingButton").gameObject.SetActive (false);
			transform.FindChild("Buttons/AdcropsButton").gameObject.SetActive (false);
			transform.FindChild("Buttons/Version").gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// Resets god mode, hides the title button, caches every intro object by its child path, puts
	/// the Part2 figure in its start pose, starts the opening music and thunder, and only then sets
	/// isInit so Update can run.
	/// </summary>
	void Start ()
	{
		// Sound settings are applied only when saved user data could be loaded.
		if (UserData.LoadUserData())
		{
			UserData.SetSoundSetting ();
		}
		Main.isGodMode = false;

		transform.FindChild("Buttons/Title").gameObject.SetActive(false);
		
		currentSequence = introSequence.PART1;
		
		page1BG = transform.FindChild("Intro/Part1/bg").GetComponent<Image>();
		part1BGred = transform.FindChild("Intro/Part1/bg_red").GetComponent<Image>();
		redBGcounter = 110f;
		
		// Part1 expects children named line1 to line6. The loop builds each name from i + 1, and a
		// missing child throws here.
		textLines = new Image[6];
		textLineAlpha = new float[6];
		
		for(int i = 0; i < textLines.Length; i++)
		{
			textLineAlpha[i] = 0;
			textLines[i] = transform.FindChild("Intro/Part1/line"+(i+1)).GetComponent<Image>();
		}
		
		//----------------------------
		
		thunderAnimation = transform.FindChild("Intro/Part1/thunder").GetComponent<Image_Animation>();
		
		//----------------------------
		
		cloudLayer = transform.FindChild("Intro/Part2/cloud1");
		cloudLayer2 = transform.FindChild("Intro/Part2/cloud2");
		
		// Part2 expects line1 to line12 in the same way.
		textLines2 = new Image[12];
		textLineAlpha2 = new float[12];
		
		for(int i = 0; i < textLines2.Length; i++)
		{
			textLineAlpha2[i] = 0;
			textLines2[i] = transform.FindChild("Intro/Part2/line"+(i+1)).GetComponent<Image>();
		}
		
		//----------------------------
		
		bumFrontTrans = transform.FindChild("Intro/Part2/oshirimaeman_container");
		bumFrontWobbleTrans = bumFrontTrans.FindChild("wobble");
		
		bumFrontSprite = bumFrontWobbleTrans.FindChild("oshirimaeman").GetComponent<Image>();
		
		// Start pose for Part2 pose 0: lower right, scaled by 1.5 and fully transparent, so it can
		// fade in where it stands.
		bumFrontTrans.localPosition = new Vector3(220,-310,0);
		bumFrontTrans.localScale = new Vector3(1.5f,1.5f,1.5f);
		bumFrontSprite.color = Color.clear;
		
		//----------------------------
		
		part3 = transform.FindChild("Intro/Part3");
		
		line1 = part3.FindChild("line1").GetComponent<Image>();
		line2 = part3.FindChild("line2").GetComponent<Image>();
		
		//----------------------------
		
		titleLogoContainer = transform.FindChild("Intro/Part4/Container");
		titleLogo = titleLogoContainer.FindChild("TitleBG");
		
		_versionText.text = "Ver." + MainSystem.APP_VERSION;

		SoundManager.PlayBGM(BgmNo.OSRM_BGM_0_OP);

		// The thunder timings are measured from here, not from introTimer.
		StartCoroutine(ThunderEffect());
		
		isInit = true;
	}

	/// <summary>
	/// Plays the intro as a time-driven state machine. The values below are seconds of introTimer,
	/// which restarts at 0 in each part.
	/// </summary>
	void Update ()
	{
		// Every delta in the intro is multiplied by this, so changing it speeds up or slows down
		// the whole intro at once.
		float timeScale = 1f;
		
		if (!isInit || currentSequence == introSequence.END)
			return;
		
		// skippable
		introTimer += Time.deltaTime*timeScale;
		
		switch(currentSequence)
		{
		case introSequence.PART1:
			
			// Part1 timeline: from 0 to 2 s the background fades in at half a unit per second,
			// reaching alpha 1 at 2 s; from 2 to 16 s the red overlay pulses; after 16 s both fade
			// out; at 18 s Part2 starts.
			if(introTimer > 16)
			{
				float tmpAlpha = page1BG.color.a;
				tmpAlpha -= Time.deltaTime*timeScale;
				page1BG.color = new Color(page1BG.color.r,page1BG.color.g,page1BG.color.b,tmpAlpha);
				
				// The pulse alpha is scaled by the fading background alpha, so the red overlay
				// fades out together with the background.
				part1BGred.color = new Color(part1BGred.color.r,part1BGred.color.g,part1BGred.color.b,(0.2f+Mathf.Cos(redBGcounter)*0.2f)*tmpAlpha);
			}
			else if(introTimer > 2)
			{
				page1BG.color = new Color(1,1,1,1);
				
				redBGcounter += Time.deltaTime*timeScale*3f;
				// Keeps the phase from growing without limit.
				if(redBGcounter > 180)
					redBGcounter -= 180;
				part1BGred.color = new Color(part1BGred.color.r,part1BGred.color.g,part1BGred.color.b,0.2f+Mathf.Cos(redBGcounter)*0.2f);
				
				// Moves the red overlay in a small ellipse, 3 units wide and 2 tall, in step with
				// the pulse.
				part1BGred.transform.localPosition = new Vector3(Mathf.Cos(redBGcounter)*3,Mathf.Sin(redBGcounter)*2,0);
			}
			else
			{
				page1BG.color = new Color(page1BG.color.r,page1BG.color.g,page1BG.color.b,introTimer*0.5f);
			}
			
			// Each line scrolls up at 75 units per second. It fades in at 0.75 per second while
			// its y is between -365 and 0, and fades out once y is above 0, so a full fade takes
			// about 1.33 s, or 100 units of travel. Below -365 its alpha is left unchanged.
			for(int i = 0; i < textLines.Length; i++)
			{
				if(textLines[i].transform.localPosition.y > 0)
				{
					textLineAlpha[i] -= Time.deltaTime*timeScale*0.75f;
					
					if(textLineAlpha[i] < 0)
						textLineAlpha[i] = 0;
				}
				else if(textLines[i].transform.localPosition.y > -365)
				{
					textLineAlpha[i] += Time.deltaTime*timeScale*0.75f;
					
					if(textLineAlpha[i] > 1)
						textLineAlpha[i] = 1;
				}
				
				textLines[i].color = new Color(textLines[i].color.r,textLines[i].color.g,textLines[i].color.b,textLineAlpha[i]);
				
				textLines[i].transform.localPosition += Vector3.up*Time.deltaTime*timeScale*75f;
			}
			
			// Hands over to Part2: introTimer is reset first, so Part2's own thresholds count from
			// zero.
			if(introTimer > 18)
			{
				introTimer = 0;
				transform.FindChild("Intro/Part1").gameObject.SetActive(false);
				transform.FindChild("Intro/Part2").gameObject.SetActive(true);
				
				currentSequence += 1;
			}
			
		break;
		case introSequence.PART2:
			
			// 2656 * 1.2 * 0.5 = 1593.6. A layer that passes x = -1593.6 is moved right by that
			// much, so the scroll loops as long as the layer art repeats over that distance.
			float resetDistance = 2656*1.2f*0.5f;
			
			cloudLayer.localPosition += Vector3.left*Time.deltaTime*timeScale*1000;
			
			if(cloudLayer.localPosition.x < -resetDistance)
				cloudLayer.localPosition += new Vector3(resetDistance,0,0);
			
			cloudLayer2.localPosition += Vector3.left*Time.deltaTime*timeScale*1400;
			
			if(cloudLayer2.localPosition.x < -resetDistance)
				cloudLayer2.localPosition += new Vector3(resetDistance,0,0);
			
			// During the first second both cloud layers fade in with introTimer. Alpha is forced
			// to 1 after 0.9 s so it ends fully opaque, and the second layer gets half of it.
			if(introTimer <= 1)
			{
				float fadedInAlpha = introTimer;
				if(introTimer > 0.9f)
					fadedInAlpha = 1;
				Image[] images = cloudLayer.GetComponentsInChildren<Image>();
				foreach(Image img in images)
				{
					img.color = new Color(img.color.r,img.color.g,img.color.b,fadedInAlpha);
				}
				images = cloudLayer2.GetComponentsInChildren<Image>();
				foreach(Image img in images)
				{
					img.color = new Color(img.color.r,img.color.g,img.color.b,fadedInAlpha*0.5f);
				}
			}
			
			for(int i = 0; i < textLines2.Length; i++)
			{
				if(textLines2[i].transform.localPosition.y > 0)
				{
					textLineAlpha2[i] -= Time.deltaTime*timeScale*0.75f;
					
					if(textLineAlpha2[i] < 0)
						textLineAlpha2[i] = 0;
				}
				else if(textLines2[i].transform.localPosition.y > -365)
				{
					textLineAlpha2[i] += Time.deltaTime*timeScale*0.75f;
					
					if(textLineAlpha2[i] > 1)
						textLineAlpha2[i] = 1;
				}
				
				textLines2[i].color = new Color(textLines2[i].color.r,textLines2[i].color.g,textLines2[i].color.b,textLineAlpha2[i]);
				
				textLines2[i].transform.localPosition += Vector3.up*Time.deltaTime*timeScale*75f;
			}
			
			// The figure's animation waits 2.5 s into Part2.
			if(introTimer > 2.5f)
			{
				switch(bumFrontPose)
				{
				case 0:
					
					bumFrontCounter += Time.deltaTime*timeScale;
					
					// Alpha rises with the counter to 0.25 at 0.25 s, then follows 0.5 minus the
					// counter, falling to 0 at 0.5 s.
					if(bumFrontCounter < 0.25f)
					{
						bumFrontSprite.color = new Color(1,1,1,bumFrontCounter);
					}
					else
					{
						bumFrontSprite.color = new Color(1,1,1,0.5f-bumFrontCounter);
					}
					
					// After one second, pose 1 starts: the figure jumps far left, is doubled in
					// size and is drawn faint at alpha 0.15.
					if(bumFrontCounter >= 1)
					{
						bumFrontPose++;
						bumFrontCounter = 0;
						
						bumFrontTrans.localPosition = new Vector3(-1500f,30,0);
						bumFrontTrans.localScale = new Vector3(2,2,2);
						bumFrontSprite.color = new Color(1,1,1,0.15f);
					}
					
				break;
				case 1:
					
					bumFrontCounter += Time.deltaTime*timeScale;
					
					// Slides toward (-320, 35) at 2000 units per second, so about 0.6 s to cover
					// the 1180 units from -1500.
					bumFrontTrans.localPosition = Vector3.MoveTowards(bumFrontTrans.localPosition,new Vector3(-320f,35,0),Time.deltaTime*timeScale*2000f);
					
					// After one second in pose 1, alpha drops by 1 per second, so 0.15 reaches 0
					// in about 0.15 s. It is clamped to exactly 0, which the equality check below
					// depends on.
					if(bumFrontCounter >= 1)
					{
						float tmp3Alpha = bumFrontSprite.color.a-(Time.deltaTime*timeScale);
						if(tmp3Alpha <= 0)
							tmp3Alpha = 0;
						bumFrontSprite.color = new Color(bumFrontSprite.color.r,
						                                 bumFrontSprite.color.g,
						                                 bumFrontSprite.color.b,
						                                 tmp3Alpha);
						
						if(tmp3Alpha == 0)
						{
							bumFrontPose++;
							// In pose 2 the counter becomes a speed, starting at 1000 units per
							// second.
							bumFrontCounter = 1000;
							
							bumFrontTrans.localPosition = new Vector3(-1100f,0,0);
							bumFrontTrans.localScale = new Vector3(0.9f,0.9f,0.9f);
							
							bumFrontSprite.color = new Color(1,1,1,1);
						}
					}
					
				break;
				case 2:
					
					// A sway on the child transform at three separate frequencies, laid over the
					// parent's travel.
					bumFrontWobbleTrans.localPosition = new Vector3(Mathf.Cos(introTimer*1.1f)*25f,Mathf.Cos(introTimer*2.75f)*10f,0);
					
					bumFrontWobbleTrans.localEulerAngles = new Vector3(0,0,-Mathf.Cos(introTimer*1.0f)*1.5f);
					
					// Before 19 s the figure eases toward the centre while its speed falls by 450
					// per second, stopping once it is 10 or less. From 19 s it speeds up by 500
					// per second and leaves to x = 1500 before Part2 ends at 22 s.
					if(introTimer < 19f)
					{
						bumFrontTrans.localPosition = Vector3.MoveTowards(bumFrontTrans.localPosition,Vector3.zero,Time.deltaTime*timeScale*bumFrontCounter);
						
						if(bumFrontCounter > 10f)
						{
							bumFrontCounter -= Time.deltaTime*timeScale*450f;
						}
					}
					else
					{
						bumFrontCounter += Time.deltaTime*timeScale*500f;
						bumFrontTrans.localPosition = Vector3.MoveTowards(bumFrontTrans.localPosition,new Vector3(1500f,0,0),Time.deltaTime*timeScale*bumFrontCounter);
					}
					
				break;
				case 3:
					
				break;
				}
			}
			
			if(introTimer > 22)
			{
				introTimer = 0;
				transform.FindChild("Intro/Part2").gameObject.SetActive(false);
				transform.FindChild("Intro/Part3").gameObject.SetActive(true);
				
				currentSequence += 1;
			}
			
		break;
		case introSequence.PART3:
			
			// Both lines move at 4000 units per second, so they arrive almost at once; line2
			// starts 0.4 s after line1.
			line1.transform.localPosition = Vector3.MoveTowards(line1.transform.localPosition,new Vector3(0,0,-1f),Time.deltaTime*timeScale*4000f);
			
			if(introTimer > 0.4)
			{
				line2.transform.localPosition = Vector3.MoveTowards(line2.transform.localPosition,new Vector3(0,-70f,-1f),Time.deltaTime*timeScale*4000f);
			}
			
			// For a quarter second after 1 s the whole part is shaken by a random offset of up to
			// 5 units each frame. The ranges are integers, so the offsets are whole numbers from
			// -5 to 4.
			if(introTimer > 1f && introTimer < 1.25f)
			{
				part3.localPosition = new Vector3(Random.Range(-5,5),Random.Range(-5,5),0);
			}
			else if(introTimer >= 3)
			{
				introTimer = 0;
				transform.FindChild("Intro/Part3").gameObject.SetActive(false);
				transform.FindChild("Intro/Part4").gameObject.SetActive(true);
				
				currentSequence += 1;
			}
			else if(introTimer >= 2)
			{
				line1.color = line2.color = new Color(1,1,1,3f-introTimer);
			}
			
		break;
		case introSequence.PART4:
			
			// Part4 logo states: 0 = the logo sweeps back and forth and then lands, 1 = it rises
			// to rest, 2 = it bounces, 3 = the intro finishes.
			switch(logoState)
			{
			case 0:
				
				float tmpScale = 0;
				// The sign of the x scale tells the direction. A negative scale means a small
				// (0.5) mirrored pass to the right at 3500 units per second, turned back after x =
				// 900. A positive scale means a large (1.2) pass to the left at 3000 units per
				// second, mirrored again after x = -1000.
				if(titleLogoContainer.localScale.x < 0)
				{
					tmpScale = 0.5f;
					titleLogoContainer.localScale = new Vector3(-tmpScale,tmpScale,tmpScale);
					titleLogoContainer.localPosition += new Vector3(3500f,0,0)*Time.deltaTime;
					
					if(titleLogoContainer.localPosition.x > 900)
					{
						titleLogoContainer.localScale = new Vector3(tmpScale,tmpScale,tmpScale);
					}
				}
				else
				{
					tmpScale = 1.2f;
					titleLogoContainer.localScale = new Vector3(tmpScale,tmpScale,tmpScale);
					titleLogoContainer.localPosition -= new Vector3(3000f,0,0)*Time.deltaTime;
					
					if(titleLogoContainer.localPosition.x < -1000)
					{
						titleLogoContainer.localScale = new Vector3(-tmpScale,tmpScale,tmpScale);
					}
				}
			
				// After 1.7 s the logo is pinned at (0, -50) whenever a leftward pass takes it
				// below x = 0. The next frame's pass moves it left of 0 again, so it stays pinned
				// until 1.75 s, when the state advances and the motion blur is removed.
				if(introTimer > 1.7f)
				{
					if(titleLogoContainer.localPosition.x < 0)
					{
						titleLogoContainer.localPosition = new Vector3(0,-50f,0);
						titleLogoContainer.localScale = new Vector3(1.2f,1.2f,1.2f);

						if(introTimer > 1.75f)
						{
							introTimer = 0;
							logoState++;

							Image_MotionBlur motionBlur = titleLogo.GetComponent<Image_MotionBlur>();
							if (motionBlur)
							{
								motionBlur.DestroyEffect();
							}
						}
					}
				}

			break;
			case 1:
					// Update has already added the full frame time, so the timer grows at 0.8 per
					// second net. It passes 1.15 about 1.44 s after the reset. The Slerp input
					// stops at 1, so the logo reaches (0, 50) at scale 1 after about 1.25 s.
					introTimer -= Time.deltaTime*0.2f;

					float time = introTimer;
					
					if(time >= 1)
						time = 1;

					titleLogoContainer.localPosition = Vector3.Slerp(new Vector3(0,-50f,0),new Vector3(0,50f,0),time);
					titleLogoContainer.localScale = Vector3.Slerp(new Vector3(1.2f,1.2f,1.2f),Vector3.one,time);

					if(introTimer > 1.15f)
					{
						SoundManager.PlaySEWithSeNo(SeNo._01_NEXT);
						logoState++;
						introTimer = 0;
					}
				
			break;
			case 2:
				
				// The timer grows by 4 per second net until 2.1, then by 2. The logo bobs 50 units
				// around y = 50 by the sine of the timer.
				if(introTimer < 2.1)
				{
					introTimer += Time.deltaTime*3f;
				}
				else
				{
					introTimer += Time.deltaTime;
				}
				titleLogoContainer.localPosition = new Vector3(0,50f,0)+(Vector3.up*(Mathf.Sin(introTimer)*50f));

				// After 3, the state ends only on a frame where the sine has taken the logo below
				// its rest height. Snapping it to y = 50 then avoids a visible jump.
				if(introTimer > 3)
				{
					if(titleLogoContainer.localPosition.y < 50f)
					{
						titleLogoContainer.localPosition = new Vector3(0,50f,0);
						introTimer = 0;
						logoState++;
					}
				}
				
			break;
			case 3:
				
				titleLogoContainer.localPosition = new Vector3(0,50f,0);
				titleLogo.localScale = Vector3.one;
				introTimer = 0;
				
				// Finishing the intro goes through the same code as the skip button, so the button
				// layout is identical either way.
				OnSkipIntroButton();
				
				currentSequence = introSequence.END;
				
			break;
			}
			
		break;
		case introSequence.END:
			
        	break;
		}
	}
	
	/// <summary>
	/// Plays the thunder three times, at 3, 6.5 and 10 seconds after Start. The second strike is
	/// mirrored by a 180-degree turn around Y, and the third is moved to x = 500. The changed
	/// transform is never put back.
	/// </summary>
	IEnumerator ThunderEffect()
	{
		yield return new WaitForSeconds(3);
		
		thunderAnimation.Play();
		
		yield return new WaitForSeconds(3.5f);
		
		thunderAnimation.transform.localRotation = Quaternion.Euler(0,180,0);
		thunderAnimation.Play();
		
		yield return new WaitForSeconds(3.5f);
		
		thunderAnimation.transform.localPosition = new Vector3(500,0,0);
		thunderAnimation.Play();
	}

	public void OnPressedButtonResultScreen()
	{
		SoundManager.StopBGM();
		SceneManager.NextScene("OSR_ResultScreen", true, false);
	}

    /// <summary>
    /// Checks the stored "uinf" key in Cryptosystem: if it exists, the regular Login runs;
    /// otherwise FirstLogin. The friend lookup above only logs the returned IDs and runs alongside,
    /// without being awaited.
    /// </summary>
    public void OnPressedButtonStart()
	{
		SoundManager.PlaySEWithSeNo(SeNo._41_WARP);

		if (FacebookAndroid.isSessionValid())
		{
			Facebook.instance.getFriends((error, result) =>
			{
				if (error != null)
				{
					Debug.LogError(error);
				}
				else
				{
					for (int i = 0; i < result.data.Count; i++)
					{
						Debug.Log("友達のFacebookID" + result.data[i].id);
					}
				}
			});
		}

		if(Cryptosystem.ExistData("uinf"))
        {
            StartCoroutine(Login());
        }
        else
        {
            StartCoroutine(FirstLogin());
        }
	}

	/// <summary>
	/// Waits half a second, then prepares asset bundles. Only when the cache check reports a
	/// positive count does it build the cache while UpdateDownLoadProgress keeps the progress
	/// message current. After that come the sound cue sheets and then the card atlas, in that
	/// order.
	/// </summary>
	IEnumerator LoadResources()
    {
        yield return new WaitForSeconds(0.5f);

        //Create Asset Bundle
        yield return AssetBundleManager.AssetBundlePrepareStart();

        if (AssetBundleManager.AssetBundleCacheCheck() > 0)
        {
            var cr = AssetBundleManager.StartCreateAssetBundleCache();

            var cr2 = StartCoroutine(this.UpdateDownLoadProgress());

            yield return cr;

            // Shows 100% before the progress coroutine is stopped, so the last message does not
            // keep a partial value. PadLeft(4) pads to four characters, so 100 reads " 100" and 42
            // reads "  42".
            SystemManager.Instance.gSystemConnecting.SetMessage("ダウンロード中 " + 100.ToString().PadLeft(4, ' ') + "%", 130.0f);
            StopCoroutine(cr2);
        }

        //Load Sound Cue Sheet
        yield return SoundManager.StartLoadResources();

        //Load Card Atlas
        yield return CardManager.StartLoadResources();
    }

    /// <summary>
    /// ダウンロード中のメッセージを出し続ける
    /// </summary>
    IEnumerator UpdateDownLoadProgress()
    {
        // Never ends by itself; LoadResources must stop it after the cache build.
        while (true)
        {
            SystemManager.Instance.gSystemConnecting.SetMessage("ダウンロード中 " + AssetBundleManager.GetCacheCreateProgress().ToString().PadLeft(4, ' ') + "%", 130.0f);
            yield return null;
        }
    }

    /// <summary>
    /// マスターデータロード
    /// </summary>
    IEnumerator LoadSD()
    {
        // A no-op after the first load unless sdLoaded was reset. It turns the connecting
        // indicator on but leaves it on, so callers have to turn it off.
        if (!sdLoaded)
        {
            SystemManager.Instance.gSystemConnecting.EnableDisplay(true);
            bool loading = true;
            // The callback only clears the flag the loop below is polling; this call has no
            // timeout.
            DBManager.Instance.LoadSD(() =>
            {
                loading = false;
            });

            while(loading)
            {
                yield return null;
            }

            sdLoaded = true;
        }
    }
    /// <summary>
    /// 初回ログイン
    /// </summary>
    /// <returns></returns>
    public IEnumerator FirstLogin()
    {
        // First launch: clears score data, loads master data, asks for policy consent, asks for a
        // name until the server accepts one, links Facebook if a session is open, loads resources
        // and parameters, then opens the event story or the home menu.
        UserData.DeleteScoreData();

        //マスターデータロード
        yield return StartCoroutine(LoadSD());
        SystemManager.Instance.gSystemConnecting.EnableDisplay(false);

        //ポリシー同意
        bool end = false;
        bool exit = false;

        // Declining the policy ends the coroutine and the player stays on the title screen.
        // Accepting stores the current policy version in memory only; nothing is saved at this
        // point.
        UserPolicyWindowController.Open((button) =>
        {
            if (button == SystemUIDialog.BUTTON.YES)
            {
				SoundManager.PlaySEWithSeNo(SeNo._01_NEXT);
                UserData.Instance.UserPolicyVersion = DBManager.Instance.GetSDVer(DBManager.SDDef.UserPolicy);
            }
            else
            {
				SoundManager.PlaySEWithSeNo(SeNo._02_CANCEL);
                exit = true;
            }
            end = true;
        });

        while (!end) yield return null;

        if (exit) yield break;

        //名前入力
        nameInputOk = false;
        nameInputCancel = false;
        // Each NameInput run either accepts the name, cancels, or leaves both flags false after an
        // illegal name, which loops back to the name window.
        while (true)
        {
            yield return StartCoroutine(NameInput());

            if (nameInputCancel) yield break;

            if (nameInputOk) break;
        }
        
        //facebook連携
        if (FacebookAndroid.isSessionValid())
        {
            string facebookID = string.Empty;
            int res = -1;

            // An empty ID from a timeout or an error is still sent to the server.
            yield return StartCoroutine(this.GetMyFacebookID((result, result_name) => { 
                facebookID = result;
                UserData.Instance.FacebookName = result_name;
            }));

            ApiFacebookIdAdd apiAdd = new ApiFacebookIdAdd();
            apiAdd.RequestFacebookId = facebookID;
            apiAdd.RequestAsync((result, dbBase, userData) =>
            {
                res = (int)result;
                Debug.Log("Facebook連携結果：" + result);
            }
            );

            // res starts at -1 and is assumed to become non-negative once the callback casts the
            // result, which ends the wait. No timeout.
            while (res < 0)
            {
                yield return null;
            }
        }
        
        //リソース、サウンドをロード
        yield return StartCoroutine(LoadResources());
        
        //ingameパラメータロード
        IngameParamManager.Load();
        
        SystemManager.Instance.gSystemConnecting.EnableDisplay(false);

        // タイトルSE
        SoundManager.PlaySEWithSeNo(SeNo._00_START);

        //イベント開催中で未見なら
        if (CheckEvent() > 0)
        {
            SceneManager.NextScene("OSR_OpeningStory", true, false);
        }
        else
        {
            HomeMenuController.DispTips = true;	// チュートリアル画面挿入
            HomeMenuController.OpenNotice = true;	
            SceneManager.NextScene("OSR_HomeMenu", true, false);
        }
    }

    /// <summary>
    /// Opens the name window and sends a first-time login with the chosen name. Its outcome is
    /// reported through nameInputOk and nameInputCancel rather than a return value.
    /// </summary>
    IEnumerator NameInput()
    {
        bool end = false;
        bool exit = false;
        NameInputWindowController.Open(inputName,
            (button, input_name) =>
            {
                if (button == SystemUIDialog.BUTTON.YES)
                {
					SoundManager.PlaySEWithSeNo(SeNo._01_NEXT);
					inputName = input_name;
                    
                }
                else
                {
					SoundManager.PlaySEWithSeNo(SeNo._02_CANCEL);
                    nameInputCancel = true;
                    exit = true;
                }

                end = true;
            }
        );

        while (!end) yield return null;

        if (exit) yield break;

        end = false;

        ApiLogin api = new ApiLogin();
        // The push token is attached only when a non-empty one exists.
        api.RequestSetting_Login(true, inputName);
        SystemManager.Instance.gSystemConnecting.EnableDisplay(true);
        string deviceToken = MainSystem.Instance.gameObject.GetComponent<PushNotificationRegisterer>().deviceToken;
        if (deviceToken.Length > 0)
        {
            api.RequestPushNotificationToken = deviceToken;
        }
        Debug.Log("MenuTitleController deviceToken=" + deviceToken);
        api.RequestAsync((result, dbBase, userData) =>
        {
            // The branch follows the server detail code first; a transport failure reported with
            // an OK code is sent on to the default branch.
            switch (dbBase.ReturnResponse.serverDetailCode)
            {
                case (int)Define.ResponseCode.OK:
                    if (result != NetLib.Enum.ResponseCode.Success) goto default;	// 通信エラー (det は 0 のまま)
                    // Login time, AppCheck flag and bonus are stored only on success, and the user
                    // data is saved here, which is how FirstLogin's policy version reaches
                    // storage.
                    UserData.Instance.LastLoginTime = NetLib.Util.NowTime;
                    if (NetLib.NetEnv.CurrentServerType == NetLib.NetEnv.ServerType.AppCheck)
                    {
                        UserData.Instance.IsAppCheck = true;
                    }
                    else
                    {
                        UserData.Instance.IsAppCheck = false;
                    }
                    UserData.SaveUserData();
                    HomeMenuController.SetBonus(api);
                    end = true;
                    nameInputOk = true;
                    break;
                // An illegal name sets neither flag. The error dialog below then asks for another
                // name.
                case (int)Define.ResponseCode.ERROR_ILLEGAL_NAME:
                    SystemManager.Instance.gSystemConnecting.EnableDisplay(false);
                    end = true;
                    break;
                default:
                    // 通信やサーバーのエラー: 名前の入力をやめてタイトルへ (スタートからやり直せる)
                    SystemManager.Instance.gSystemConnecting.EnableDisplay(false);
                    // Treated like cancelling: FirstLogin stops, and Start can be pressed again.
                    nameInputCancel = true;
                    end = true;
                    break;
            }
        });

        while (!end) yield return null;

        // Shown only for an illegal name. Execution then continues into the ad and product setup
        // below before FirstLogin loops back to the name window.
        if (!nameInputOk && !nameInputCancel)
        {
            end = false; 
            SystemManager.Instance.gSystemDialog.OpenDialog("Window01", SystemUIDialog.TYPE.OK, SystemUIDialog.POSITION.NONE,
                "使用できない名前が入力されたため\nゲームを開始することができません。\n再度、別の名前を入力してください。", "エラー",
                new DialogCallBack((button) =>
                {
                    end = true;
                }));
            while (!end) yield return null;
        }
        // UnityAds initialize
        string appId = SetUnityAdsAppID();
        if (Advertisement.isSupported)
        {
            Advertisement.Initialize(appId, false);
            Debug.Log("OSR UnityAds Initialize appId=" + appId);
        }
        else
        {
            Debug.Log("Platform not supported");
        }

        // Finds the ad object by name in the scene; the call assumes it exists.
        GameObject go = GameObject.Find("Chartboost");
        go.GetComponent<SetChartBoost>().InitChartboost();
        
        //商品ID
        SD_PaymentJewel payment = (SD_PaymentJewel)DBManager.Instance.GetSD(DBManager.SDDef.PaymentJewel);
        // Copies every product ID from the payment master data into PurchaseManager, in
        // master-data order.
        string[] productID = new string[payment.ParamNum];
        for (int i = 0; i < payment.ParamNum; i++)
        {
            productID[i] = payment.GetParam(i).productId;
        }
        PurchaseManager.Instance.ProductCodes = productID;
        //商品ID
    }
    
    /// <summary>
    /// Returning player: loads master data, asks for consent again only if the master policy
    /// version is newer than the stored one, logs in, loads resources, sets products, links
    /// Facebook, updates friend-notice flags, starts ads and opens the next scene.
    /// </summary>
    IEnumerator Login()
    {
        //マスターデータロード
        yield return StartCoroutine(LoadSD());
        
        bool end = false;

        //新規ポリシーの同意
        int version = DBManager.Instance.GetSDVer(DBManager.SDDef.UserPolicy);
        if (UserData.Instance.UserPolicyVersion < version)
        {
            SystemManager.Instance.gSystemConnecting.EnableDisplay(false);
            bool exit = false;
            UserPolicyWindowController.Open((button) =>
            {
                if (button == SystemUIDialog.BUTTON.YES)
                {
					SoundManager.PlaySEWithSeNo(SeNo._01_NEXT);
                    // Unlike FirstLogin, the accepted version is saved at once.
                    UserData.Instance.UserPolicyVersion = version;
                    UserData.SaveUserData();
                }
                else
                {
					SoundManager.PlaySEWithSeNo(SeNo._02_CANCEL);
                    exit = true;
                }
                end = true;
            });

            while (!end) yield return null;
            //終了なら戻ります
            if (exit) yield break;
        }
        
        //パラメーター更新＆ログイン
        ApiLogin api = new ApiLogin();
        // false marks a returning login; the name argument is fixed.
        api.RequestSetting_Login(false, "NoName");
        SystemManager.Instance.gSystemConnecting.EnableDisplay(true);
        string deviceToken = MainSystem.Instance.gameObject.GetComponent<PushNotificationRegisterer>().deviceToken;
        if (deviceToken.Length > 0)
        {
            api.RequestPushNotificationToken = deviceToken;
        }
        end = false;
        // The callback sets end whatever the result, so login errors do not stop the flow here.
        api.RequestAsync((result, dbBase, userData) =>
        {
            UserData.Instance.LastLoginTime = NetLib.Util.NowTime;
            HomeMenuController.SetBonus(api);
            end = true;
        });
        
        while (!end) yield return null;

        //リソース、サウンドをロード
        yield return StartCoroutine(LoadResources());

        //商品ID
        SD_PaymentJewel payment = (SD_PaymentJewel)DBManager.Instance.GetSD(DBManager.SDDef.PaymentJewel);
        string[] productID = new string[payment.ParamNum];
        for (int i = 0; i < payment.ParamNum; i++)
        {
            productID[i] = payment.GetParam(i).productId;
        }
        PurchaseManager.Instance.ProductCodes = productID;
        //商品ID        

        //facebook連携
        if (FacebookAndroid.isSessionValid())
        {
            string facebookID = string.Empty;
            int res = -1;

            yield return StartCoroutine(this.GetMyFacebookID((result, result_name) => { 
                facebookID = result;
                UserData.Instance.FacebookName = result_name;
            }));

            ApiFacebookIdAdd apiAdd = new ApiFacebookIdAdd();
            apiAdd.RequestFacebookId = facebookID;
            apiAdd.RequestAsync((result, dbBase, userData) =>
            {
                res = (int)result;
            }
            );

            while (res < 0)
            {
                yield return null;
            }
        }

        //公開済みフラグ・フレンド対象お知らせ関連
        //AppCheckへ行き来は基本しない想定だけど、もしやるとフラグは設定されないので
        bool save = false;
        // If saved data says AppCheck but the current server is not AppCheck, the flag is cleared.
        if (UserData.Instance.IsAppCheck && NetLib.NetEnv.CurrentServerType != NetLib.NetEnv.ServerType.AppCheck)
        {
            UserData.Instance.IsAppCheck = false;
            save = true;
        }
        // FB認証完了直後の初回ログイン後に、引き継ぎフラグより自身のフレンド用お知らせを作っておく
        if (isInherit)
        {
            UserData.Instance.SetFriendComment();
            save = true;

            isInherit = false;
        }
        else
        {
            if (UserData.Instance.CheckFriendComment())
            {
                save = true;
            }
        }
        if (save)
        {
            UserData.SaveUserData();
        }

        // UnityAds initialize
        string appId = SetUnityAdsAppID();
        if (Advertisement.isSupported)
        {
            Advertisement.Initialize(appId, false);
            Debug.Log("OSR UnityAds Initialize appId=" + appId);
        }
        else
        {
            Debug.Log("Platform not supported");
        }

        GameObject go = GameObject.Find("Chartboost");
        go.GetComponent<SetChartBoost>().InitChartboost();
        
        //保存データロード
        IngameParamManager.Load();
        
        SystemManager.Instance.gSystemConnecting.EnableDisplay(false);

		// タイトルSE
		SoundManager.PlaySEWithSeNo(SeNo._00_START);
        
        //イベント開催中で未見なら
        if (CheckEvent() > 0)
        {
            SceneManager.NextScene("OSR_OpeningStory", true, false);
        }
        else
        {
            HomeMenuController.DispTips = true;		// チュートリアル画面挿入
            HomeMenuController.OpenNotice = true;	
            SceneManager.NextScene("OSR_HomeMenu", true, false);
        }
    }

    /// <summary>
    /// Chooses the Unity Ads app ID for the current server type. rewardFlg is fixed to true, so
    /// only the reward IDs are returned, and a server type not listed leaves ret empty.
    /// </summary>
    private string SetUnityAdsAppID()
    {
        bool rewardFlg = true;  //リワード型広告
        string ret = string.Empty;
        switch (NetLib.NetEnv.CurrentServerType)
        {
            case NetLib.NetEnv.ServerType.Staging:
                if (rewardFlg)
                {
                    ret = "UNITY_ADS_STAGING_REWARD_ID"; // Staging 動画広告（リワード型）
                }
                else
                {
                    ret = "UNITY_ADS_STAGING_NORMAL_ID"; // Staging 動画広告（通常型）
                }
                break;

            case NetLib.NetEnv.ServerType.Real:
                if (rewardFlg)
                {
                    ret = "UNITY_ADS_REAL_REWARD_ID";  // リアル　リワード型広告表示
                }
                else
                {
                    ret = "UNITY_ADS_REAL_NORMAL_ID";  // リアル　通常型広告
                }
                break;

            case NetLib.NetEnv.ServerType.Debug:
                if (rewardFlg)
                {
                    ret = "UNITY_ADS_DEBUG_REWARD_ID"; // 開発用
                }
                else
                {
                    ret = "UNITY_ADS_DEBUG_NORMAL_ID"; // 開発用
                }
                break;

            case NetLib.NetEnv.ServerType.AppCheck:
                if (rewardFlg)
                {
                    ret = "UNITY_ADS_APPCHECK_REWARD_ID"; // AppCheck用　動画広告を表示する（リワード）
                }
                else
                {
                    ret = "UNITY_ADS_APPCHECK_NORMAL_ID"; // AppCheck用　動画広告を表示する（通常）
                }
                break;
        }
        return ret;
    }

    /// <summary>
    /// 自分のFacebookIDを取得する
    /// </summary>
    /// <param name="_callBack"></param>
    /// <returns></returns>
    private IEnumerator GetMyFacebookID(System.Action<string, string> _callBack)
    {
        string facebookID = string.Empty;
        string facebookName = string.Empty;

		bool waiting = true;
		float timer = 0;

		if (FacebookAndroid.isSessionValid())
		{	
			Facebook.instance.getMe((error, result) => {
				if(error != null)
				{
					Debug.LogError(error); 
				}
				else
				{
					facebookID = result.id;
					facebookName = result.name;
				}

                // Cleared on error too, so a failed request ends the wait without using the
                // timeout.
                waiting = false;
            });
		}
		else
		{
			waiting = false;
		}
		
		//タイムアウト
		while (waiting)
		{
			if (timer >= Defines.FbConnectionTimeout)
			{
				facebookID = string.Empty;
				break;
			}
			timer += Time.deltaTime;
			yield return null;
		} 

        if (_callBack != null)
        {
            _callBack(facebookID, facebookName);
        }
	}
	
	/// <summary>
	/// 次へボタン.
	/// </summary>
	public void OnSkipIntroButton()
	{
		SoundManager.PlaySEWithSeNo(SeNo._41_WARP);
		currentSequence = introSequence.END;
		SoundManager.PlayVoice(VoiceNo.V00_TITLE_REVERB);
		
		transform.FindChild("Intro/Part1").gameObject.SetActive(false);
		transform.FindChild("Intro/Part2").gameObject.SetActive(false);
		transform.FindChild("Intro/Part3").gameObject.SetActive(false);
		transform.FindChild("Intro/Part4").gameObject.SetActive(true);
		
		titleLogoContainer.localPosition = new Vector3(0,50f,0);
		titleLogoContainer.localScale = Vector3.one;
		introTimer = 0f;
		currentSequence = introSequence.END;

		GameObject goSkipButton = transform.FindChild ("SkipButton").gameObject;
		// Destroying the skip button means this method must not be called a second time; FindChild
		// would then fail before the null check.
		if (goSkipButton) {
			GameObject.Destroy(goSkipButton);
		}
		transform.FindChild("Buttons").gameObject.SetActive(true);
				
		if (checkDemo() == false)
		{
			if (FacebookAndroid.isSessionValid())
			{
				transform.FindChild("Buttons/FacebookLoginButton").gameObject.SetActive(false);
				transform.FindChild("Buttons/FacebookLogoutButton").gameObject.SetActive(true);
			}
			else
			{
				transform.FindChild("Buttons/FacebookLoginButton").gameObject.SetActive(true);
				transform.FindChild("Buttons/FacebookLogoutButton").gameObject.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Toggles Main.isGodMode and writes the new state on the button's Text child. Nothing changes
	/// if no GodModeButton object exists. Start sets the flag back to false every time this screen
	/// loads.
	/// </summary>
	public void OnPressedGodModeButton()
	{
		if (!godModeButtonTxt)
		{
			GameObject button = GameObject.Find("GodModeButton");
			if (button) {
				// テキスト
				godModeButtonTxt = button.transform.FindChild("Text").GetComponent<Text>();
			}
		}
		if (godModeButtonTxt)
		{
			Main.isGodMode = !Main.isGodMode;
			if (Main.isGodMode == false) {
				godModeButtonTxt.text = "無敵 : OFF";
			} else if (Main.isGodMode == true) {
				godModeButtonTxt.text = "無敵 : ON";
			}
			Debug.Log (godModeButtonTxt.text);
		}
	}
	
	private void TitleDialogCallback(SystemUIDialog.BUTTON _button)
	{
		switch(_button)
		{
			case SystemUIDialog.BUTTON.YES:
				break;
			
			case SystemUIDialog.BUTTON.NO:
				break;
		}
	}
	
	/// <summary>
	/// YES loads the ModelTest scene; NO does nothing.
	/// </summary>
	void ToModelDialogCallback(SystemUIDialog.BUTTON _button)
	{
		switch(_button)
		{
			case SystemUIDialog.BUTTON.YES:
				SceneManager.NextScene("ModelTest");
				break;
			
			case SystemUIDialog.BUTTON.NO:
				break;
		}
	}

	/// <summary>
	/// フェイスブックログインボタン
	/// </summary>
	public void OnClickFacebookLoginButton()
	{
		if (FacebookAndroid.isSessionValid())
		{
			transform.FindChild("Buttons/FacebookLoginButton").gameObject.SetActive(false);
			transform.FindChild("Buttons/FacebookLogoutButton").gameObject.SetActive(true);
		}
		else
		{
			SystemManager.Instance.gSystemDialog.OpenDialog("Window00", SystemUIDialog.TYPE.YESNO, SystemUIDialog.POSITION.TOP_LEFT, 
				"FacebookIDと連携したデータを\n取得し上書きします。\n端末のデータは削除されますが\nよろしいでしょうか。\n\n※FacebookIDと連携したデータが\n無い時はFacebookに\nログインのみを行います。", "Facebookに接続", 
				LoginToFacebook, true);
		}
	}

	/// <summary>
	/// Adcropsボタン
	/// </summary>
	public void OnClickAdcrops()
	{
		this.gameObject.GetComponent<adcropsObserver>().ObserverAdcrops();
	}
	
	/// <summary>
	/// フェイスブックログアウトボタン
	/// </summary>
	public void OnClickFacebookLogoutButton()
	{
		if (FacebookAndroid.isSessionValid())
		{
			FacebookAndroid.logout();

			SystemManager.Instance.gSystemDialog.OpenDialog("Window03", 
	                                                        SystemUIDialog.TYPE.OK, 
	                                                        SystemUIDialog.POSITION.MIDDLE_CENTER,
															"Facebookからログアウトしました。");
		}

		transform.FindChild("Buttons/FacebookLoginButton").gameObject.SetActive(true);
		transform.FindChild("Buttons/FacebookLogoutButton").gameObject.SetActive(false);
	}
	
	void LoginToFacebook(SystemUIDialog.BUTTON _button)
	{
		if (_button == SystemUIDialog.BUTTON.YES)
		{
			// Requests the profile and friend-list read permissions. The result arrives later
			// through FacebookSessionOpenedEvent or FacebookLoginFailedEvent.
			FacebookAndroid.loginWithReadPermissions(new string[] { "public_profile", "user_friends" });
		}
	}
	
	void FacebookSessionOpenedEvent()
	{
		if (checkDemo() == true)
		{
			return;
		}

		// Started by name; the method is Inheriting below.
		StartCoroutine("Inheriting");
		
		transform.FindChild("Buttons/FacebookLoginButton").gameObject.SetActive(false);
		transform.FindChild("Buttons/FacebookLogoutButton").gameObject.SetActive(true);
	}
	
	void FacebookLoginFailedEvent(P31Error error)
	{
		if (checkDemo() == true)
		{
			return;
		}

		SystemManager.Instance.gSystemDialog.OpenDialog("Window03", 
                                                        SystemUIDialog.TYPE.OK, 
                                                        SystemUIDialog.POSITION.MIDDLE_CENTER,
														"Facebookへのログインに失敗しました。");
		
		transform.FindChild("Buttons/FacebookLoginButton").gameObject.SetActive(true);
		transform.FindChild("Buttons/FacebookLogoutButton").gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Loads master data, gets the Facebook ID, and if one is found asks the server to take over
	/// the data linked to it. Only a server OK sets isInherit. A missing linked record only reports
	/// the connection, and any other code shows its error code.
	/// </summary>
	IEnumerator Inheriting()
	{
		string facebookID = string.Empty;
		
		SystemManager.Instance.gSystemConnecting.EnableDisplay(true);
		//マスターデータロード(ログインレスポンスの要素の種類を受け取る為)
		yield return StartCoroutine(LoadSD());

        yield return StartCoroutine(this.GetMyFacebookID((result, result_name) => { 
			facebookID = result;
			UserData.Instance.FacebookName = result_name;
		}));
		
		if (!string.IsNullOrEmpty(facebookID))
		{	
			ApiInheriting api = new ApiInheriting();
			
			api.RequestFacebookId = facebookID;
			
            api.RequestAsync((result, dbBase, userData) =>
			{
				switch(dbBase.ReturnResponse.serverDetailCode)
				{
					case (int)NetLib.Define.ResponseCode.OK:
					
						SystemManager.Instance.gSystemDialog.OpenDialog("Window03", 
			    		                                                SystemUIDialog.TYPE.OK, 
			        		                                            SystemUIDialog.POSITION.MIDDLE_CENTER,
																		"Facebookに接続成功しました。\nデータの引き継ぎを行いました。\nフレンドランキングおよびFacebookへの\n投稿が利用可能になります。");
                        isInherit = true;
                        break;
					
					case (int)NetLib.Define.ResponseCode.ERROR_FACEBOOK_ID_EMPTY:
					
						SystemManager.Instance.gSystemDialog.OpenDialog("Window03", 
                                                                        SystemUIDialog.TYPE.OK, 
                                                                        SystemUIDialog.POSITION.MIDDLE_CENTER,
                                                                        "Facebookに接続成功しました。");
						
						break;
					
					default:
					
						SystemManager.Instance.gSystemDialog.OpenDialog("Window03", 
                                                                        SystemUIDialog.TYPE.OK, 
                                                                        SystemUIDialog.POSITION.MIDDLE_CENTER,
                                                                        "Facebookに接続成功しましたが\n引継ぎに失敗しました。\nエラーコード：" + dbBase.ReturnResponse.serverDetailCode);
						
						break;
				}
			});
			// Polls api.isDone rather than a flag set in the callback.
			while (api.isDone == false)
			{
				yield return null;
			}
		}
		
		SystemManager.Instance.gSystemConnecting.EnableDisplay(false);
	}

	/// <summary>
	/// On YES, clears the asset bundle cache, the "s_v" entry and the keys s_000 to s_049 (i = 7
	/// gives "s_007"), clears the user cache and resets sdLoaded so master data is loaded again.
	/// </summary>
	public void OnClickVersionButton()
	{
        SoundManager.PlaySEWithSeNo(SeNo._01_NEXT);
		SystemManager.Instance.gSystemDialog.OpenDialog("WindowNotice", SystemUIDialog.TYPE.YESNO, SystemUIDialog.POSITION.NONE,
		                                                "キャッシュデータを消去しますか？\n※通常行う必要はありませんが、動作がおかしくなった場合にお試しください。\n※ユーザーデータは消えません。",
		                                                "キャッシュデータのクリア"
            ,
            (button) =>
			{
				if (button == SystemUIDialog.BUTTON.YES)
				{
                    SoundManager.PlaySEWithSeNo(SeNo._01_NEXT);
					//キャッシュ削除
					AssetBundleManager.ResetCache();
					//SEデータキャッシュ削除
					Cryptosystem.DeleteData("s_v");
					for (int i = 0; i < 50; ++i)
					{
						string key = "s_" + i.ToString().PadLeft(3, '0');
						if (Cryptosystem.ExistData(key))
						{
							Cryptosystem.DeleteData(key);
						}
					}
					//キャッシュデータ削除
					UserData.ClearCache();
					//SD(マスターデータ)削除
					sdLoaded = false;
				}
				else
				{
                    SoundManager.PlaySEWithSeNo(SeNo._02_CANCEL);
				}
			}, true);
    }

    /// <summary>
    /// Subscribes to the session events only outside demo mode. OnDisable uses the same check, so
    /// every subscription made here is removed there.
    /// </summary>
    private void OnEnable()
    {
		if (checkDemo() == true)
		{
			return;
		}
		
		FacebookManager.sessionOpenedEvent += FacebookSessionOpenedEvent;
		FacebookManager.loginFailedEvent += FacebookLoginFailedEvent;
    }

    private void OnDisable()
    {
		if (checkDemo() == true)
		{
			return;
		}

		FacebookManager.sessionOpenedEvent -= FacebookSessionOpenedEvent;
		FacebookManager.loginFailedEvent -= FacebookLoginFailedEvent;
    }

    /// <summary>
    /// デモ版かチェック
    /// </summary>
    /// <returns></returns>
	private bool checkDemo()
	{
		if (MainSystem.Instance.IS_DEMO == true)
		{
			transform.FindChild("Buttons/FacebookLoginButton").gameObject.SetActive(false);
			transform.FindChild("Buttons/FacebookLogoutButton").gameObject.SetActive(false);
			return true;
		}
		return false;
	}

    /// <summary>
    /// 新しいイベントのお知らせがあるかチェック
    /// </summary>
    /// <returns></returns>
    private int CheckEvent()
    {
        if (_eventId < 0)
        {
            int res = -1;
            //現在開催中のイベントを取得
            SD_EventList eventList = DBManager.Instance.GetSD(DBManager.SDDef.EventList) as SD_EventList;
            System.DateTime now = NetLib.Util.NowTime;
            for (int i = 0; i < eventList.EventNum; i++)
            {
                SD_EventList.EventData data = eventList.GetEvent(i);
                if (data.startDate <= now && now < data.endDate)
                {
                    res = i;
                }
            }

            SD_EventList.EventData eData = eventList.GetEvent(res);
            if (eData != null)
            {
                _eventId = eData.id;
            }
        }
        return _eventId;
    }
	
}
