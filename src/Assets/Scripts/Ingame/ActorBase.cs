/*
 * A common base for actors: it holds health, maxHealth, the dying counter and the main gun, and
 * gives the virtual hooks that subclasses override. In Awake it finds the "hand" child and puts a
 * flash effect on each object with a collider. While enabled, it listens to EventManager game
 * events.
 */
using UnityEngine;

public class ActorBase : MonoBehaviour {
	public Transform MyTransform;
    [HideInInspector]
    public Transform hand;
    /// <summary>
    /// Holds one flash per collider object, filled in Awake; damage starts them and UpdateDying
    /// fades them.
    /// </summary>
    protected Image_FlashEffect[] orangeFlash;
	public bool isInvincible;
    protected bool isAwake;
    [HideInInspector]
    protected float health;
    [HideInInspector]
    protected float maxHealth;
    [HideInInspector]
    protected float dyingCounter;

    public Muzzle_Shot mainGun
    {
        get;
        protected set;
    }

    /// <summary>
    /// Does nothing until a subclass assigns mainGun.
    /// </summary>
    public void TriggerWeapons(bool isFire)
    {
        if (mainGun)
        {
            mainGun.TriggerWeapon(isFire);
        }
    }

    public virtual void Awake()
    {
        isAwake = true;
        // Looks for "hand" directly under the actor first, then under "container"; if neither
        // exists, it only logs an error.
        hand = transform.FindChild("hand");
        if (!hand)
        {
            hand = transform.FindChild("container/hand");
        }
        if (!hand)
        {
            Debug.LogError(gameObject.name + "は’hand’のObjectは存在ない！");
        }

        //THE PARENT SHOULD HAVE THE SC
        if (gameObject.GetComponent<Collider>() != null)
        {
            orangeFlash = new Image_FlashEffect[1];
            gameObject.AddComponent<Image_FlashEffect>();
            orangeFlash[0] = gameObject.GetComponent<Image_FlashEffect>();
        }
        else //IF THE SC IS IN ONE OF THE CHILDREN
        {
            // Without a collider on the root, each child collider object gets its own flash; with
            // no colliders at all, the array is empty.
            var cList = gameObject.GetComponentsInChildren<Collider>();
            orangeFlash = new Image_FlashEffect[cList.Length];
            for (int i = 0; i < cList.Length; i++)
            {
                cList[i].gameObject.AddComponent<Image_FlashEffect>();
                orangeFlash[i] = cList[i].gameObject.GetComponent<Image_FlashEffect>();
            }
        }
        foreach (Image_FlashEffect flash in orangeFlash)
        {
            flash.Init(Image_FlashEffect.OrangeFlashColor, 2f);
        }	
	}
		
	public virtual void Start () {
        MyTransform = transform;
        
	}


    /// <summary>
    /// Each call adds 4 × deltaTime to dyingCounter, so the fade from 1 reaches alpha 0 in about
    /// 0.25 s. Meanwhile the actor sinks 4 units per second and spins 200 degrees per second.
    /// </summary>
    public virtual void UpdateDying()
    {
        dyingCounter += Time.deltaTime * 4;
        float targAlpha = 1 - dyingCounter;
        if ((targAlpha) <= 0)
        {
            targAlpha = 0;
        }
        if (orangeFlash != null)
        {
            foreach (Image_FlashEffect flash in orangeFlash)
            {
                if (flash)
                {
                    flash.SetAlpha(targAlpha);
                }
            }
        }
        transform.localPosition += new Vector3(0,-Time.deltaTime*4,0);
        transform.localEulerAngles += new Vector3(0, 0, Time.deltaTime * 200);
    }

    public virtual void Update () {}
    public virtual void OnTriggerEnter(Collider other) {}
    public virtual void OnTriggerStay(Collider other) {}
    public virtual void OnTriggerExit(Collider other) { }
	public virtual void Respawn(){}
	public virtual void AddDamage (float damage){}
    /// <summary>
    /// Zero health counts as dead.
    /// </summary>
    public virtual bool IsDead()
    {
        if (health <= 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Subscribing on enable and unsubscribing on disable pairs the handlers, so disabled or
    /// destroyed actors stop receiving game events.
    /// </summary>
    private void OnEnable()
    {
        EventManager.OnGameEvent += OnGameEvent;
    }
    private void OnDisable()
    {
        EventManager.OnGameEvent -= OnGameEvent;
    }
    public virtual void OnGameEvent(EventManager.GameEvent e) { }

}
