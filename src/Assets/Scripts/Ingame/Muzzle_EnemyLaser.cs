/*
 * Drives an enemy laser that charges, fires and collapses, built from child sprites. Awake finds
 * the glow, beam body, beam nose and pink particles and hides all but the glow. Start copies the
 * inspector defaults into damage and aliveTime. Update waits out prepareTime, shows the beam and
 * grows it while aliveTime counts down. Once aliveTime is zero it shrinks the whole object
 * vertically, calls the player's main gun TriggerWeapon(true) and destroys itself. Every unpaused
 * frame a sine flash rescales and fades the glow, body and nose.
 */
using UnityEngine;
using System.Collections;

public class Muzzle_EnemyLaser : MuzzleBase
{
    [System.Serializable]
    public class PlayerLaserData
    {
        public float damage = 10.0f;
        public float aliveTime = 2.0f;
    }

    public PlayerLaserData defaultLaserData;

    [HideInInspector]
    public float damage;
    [HideInInspector]
    public float aliveTime;

    /// <summary>
    /// Grows to 1 on the beam while firing, and during collapse falls to 0 at 6 per second as the
    /// root's Y scale.
    /// </summary>
    private float beamHeight = 0.01f;
    private float beamLength = 1.0f;
    private float prepareTime = 0.50f;

    private float alphaCounter = 0;
    private float alphaFlash = 0;

    private Transform beamTransform;

    SpriteRenderer glow_sprite;
    private float glowHeight;

    void InitGlow()
    {
        glow_sprite = this.transform.FindChild("enlazer_root").GetComponent<SpriteRenderer>();
    }

    void UpdateGlow()
    {
        glow_sprite.transform.localScale = new Vector3(alphaFlash, alphaFlash * glowHeight * 1.5f, 1);
    }

    float beamImageLength;
    float beamImageHalfLength;
    Vector3 beamStartPos;
    SpriteRenderer laser_body_sprite;

    void InitBeamBody()
    {
        this.laser_body_sprite = this.transform.FindChild("beam/enlazer_body").GetComponent<SpriteRenderer>();
        // Pixel width divided by 100 gives the image length in units, e.g. 200 pixels give 2 and a
        // half length of 1.
        this.beamImageLength = laser_body_sprite.sprite.rect.width;
        this.beamImageLength = this.beamImageLength / 100;
        this.beamImageHalfLength = this.beamImageLength / 2;
        this.beamStartPos = this.laser_body_sprite.transform.localPosition;
    }

    void UpdateBeamBody()
    {
        // With a centred pivot, stretching by beamLength would move the near end, so the body is
        // shifted by half length × (beamLength − 1): half length 1 and beamLength 30 give 29.
        this.laser_body_sprite.transform.localPosition = this.beamStartPos + new Vector3(this.beamLength * this.beamImageHalfLength - this.beamImageHalfLength, 0, 0);
        this.laser_body_sprite.transform.localScale = new Vector3(this.beamLength, alphaFlash, 1);

        this.laser_body_sprite.color = new Color(1, 1, 1, alphaFlash - 0.1f);
    }

    Vector3 noseStartPos;
    SpriteRenderer laser_nose_sprite;

    void InitBeamNose()
    {
        this.laser_nose_sprite = this.transform.FindChild("beam/enlazer_top").GetComponent<SpriteRenderer>();
        this.noseStartPos = this.laser_nose_sprite.transform.localPosition;
    }

    void UpdateBeamNose()
    {
        // The nose moves one full image length per unit of beamLength above 1, tracking the far
        // end of the stretched body.
        this.laser_nose_sprite.transform.localPosition = this.noseStartPos + new Vector3(this.beamLength * this.beamImageLength - this.beamImageLength, 0, 0);
        this.laser_nose_sprite.transform.localScale = new Vector3(1, alphaFlash, 1);

        this.laser_nose_sprite.color = new Color(1, 1, 1, alphaFlash - 0.1f);

    }

    private float overRideScale = 2.0f;

    /// <summary>
    /// Coroutine: the caller has to start it. After waitDelay seconds it clones the template,
    /// parents it, copies the template's local position and turns it to angleZ.
    /// </summary>
    public static IEnumerator CreateLaserGun(GameObject parent, Muzzle_EnemyLaser gun, float angleZ, float waitDelay)
    {
        yield return new WaitForSeconds(waitDelay);
        Muzzle_EnemyLaser clone = Instantiate(gun) as Muzzle_EnemyLaser;
        if (clone)
        {
            if (parent)
            {
                clone.transform.parent = parent.transform;
            }

            // Start runs after this and replaces the scale with the mirrored, doubled one.
            clone.transform.localScale = Vector3.one;
            clone.transform.localPosition = gun.transform.localPosition;
            clone.transform.localEulerAngles = new Vector3(0, 0, angleZ);
        }
    }

    protected override void Awake()
    {
        this.beamTransform = this.transform.FindChild("beam");
        this.InitGlow();
        this.InitBeamBody();
        this.InitBeamNose();
        this.transform.FindChild("beam/particlesPink").gameObject.SetActive(false);
        this.laser_body_sprite.gameObject.SetActive(false);
        this.laser_nose_sprite.gameObject.SetActive(false);

    }

    void Start()
    {
        // Mirrors the laser on X and doubles its size; the collapse phase keeps these factors.
        this.transform.localScale = new Vector3(-1, 1, 1) * overRideScale;
        this.glow_sprite.transform.localScale = Vector3.zero;


        this.damage = defaultLaserData.damage;
        this.aliveTime = defaultLaserData.aliveTime;

        this.prepareTime = 0.5f;
    }
	
	protected override void Update()
    {
		// While an event pause is on, particles are paused once and Update returns early, freezing
		// every timer; the first unpaused frame resumes them.
		if(EventManager.IsEventPause) {
			if(!this.isPause) {
				ParticleSystem[] psList = this.GetComponentsInChildren<ParticleSystem>();
				foreach(ParticleSystem ps in psList) {
					ps.Pause(false);
				}
				this.isPause = true;
			}
			return;
		}
		if(this.isPause)
		{
			ParticleSystem[] psList = this.GetComponentsInChildren<ParticleSystem>();
			foreach(ParticleSystem ps in psList) {
				ps.Play(false);
			}
			this.isPause = false;
		}

        // aliveTime is clamped to exactly 0 when it runs out, so this equality marks the collapse
        // phase.
        if (this.aliveTime == 0.0f)
        {

            if (beamHeight > 0.0f)
            {
                beamHeight -= (Time.deltaTime * 6);
                if (beamHeight <= 0.0f)
                {
                    beamHeight = 0.0f;
                }
                this.transform.localScale = new Vector3(-1, beamHeight, 1) * overRideScale;
            }
            else
            {

                ActorManager.Instance.player.mainGun.TriggerWeapon(true);
                Destroy(gameObject);
            }
        }
        else
        {
            if (prepareTime == 0.0f)
            {
                if (beamLength < 30)
                {
                    // Length grows 20 per second up to 30, so from 1 it takes about 1.45 seconds.
                    beamLength += (Time.deltaTime * 20);
                    if (beamLength >= 30f)
                    {
                        beamLength = 30f;
                    }
                }

                if (beamHeight < 1)
                {
                    beamHeight += Time.deltaTime;
                    if (beamHeight >= 1f)
                    {
                        beamHeight = 1f;
                    }

                    this.beamTransform.localScale = new Vector3(1, beamHeight, 1);

                }

                aliveTime -= Time.deltaTime;
                if (aliveTime <= 0)
                {
                    aliveTime = 0f;
                }
            }
            else
            {
                // When the countdown passes zero it is set to exactly 0 and the hidden parts are
                // shown, switching to the firing branch next frame.
                prepareTime -= Time.deltaTime;
                if (prepareTime <= 0.0f)
                {
                    this.laser_body_sprite.gameObject.SetActive(true);
                    this.laser_nose_sprite.gameObject.SetActive(true);
                    this.transform.FindChild("beam/particlesPink").gameObject.SetActive(true);
                    prepareTime = 0;
                }
            }

            //ヘッド生成
            if (glowHeight < 1.0f)
            {
                // Glow height grows 5 per second, reaching 1 after 0.2 seconds, and stops changing
                // once collapse begins.
                glowHeight += (Time.deltaTime * 5);
                if (glowHeight >= 1.0f)
                {
                    glowHeight = 1.0f;
                }
            }
        }

        //グロー点滅割合=　単位分をMath.Sin(0~180度)で計算
        alphaCounter += (Time.deltaTime * 40); //40度/秒
        // Wrapping by 180 keeps the angle in the half turn where the sine is non-negative, so the
        // flash never drops below its base.
        if (alphaCounter > 180) { alphaCounter -= 180; }
        alphaFlash = 0.975f + Mathf.Sin(alphaCounter * Mathf.Deg2Rad) * 0.05f; //0.975 ~ 1.025

        UpdateGlow();
        UpdateBeamBody();
        UpdateBeamNose();
    }

	private bool isPause = false;
}
