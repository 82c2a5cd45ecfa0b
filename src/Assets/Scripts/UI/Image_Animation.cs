/*
 * Plays a flip-book animation by swapping the sprite on a UI Image every animationTime seconds.
 * Play starts at the first frame and PlayRandom at a random one. While not playing, Update keeps
 * the image hidden, so a non-looping run hides it on the frame after its last sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class Image_Animation : MonoBehaviour {
	enum PlayType : int {
		Normal = 0,
		PingPong = 1
	}


	[SerializeField] private Image			   targetImage		= null;
	[SerializeField] private Sprite[]		   spriteArray		= null;

	[SerializeField] private float			   animationTime	= 0.1f;
	[SerializeField] private bool			   playOnAwake		= false;
	[SerializeField] private bool			   loopFlag			= false;
	[SerializeField] private PlayType		   playType			= PlayType.Normal;

	private float timer;
	private int	  indx;
	private bool  back;
	private bool  playing;
	
	void Start() {
		if (playOnAwake) {
			Play();
		}
	}

	void Update() {
		if (!playing) {
			targetImage.enabled = false;
			return;
		}

		timer += Time.deltaTime;
		if (timer >= animationTime) {
			// PingPong with 3 sprites shows 0,1,2,2,1,0,0,1 and so on. The end frame is set again
			// when the direction flips, so each end frame lasts two steps.
			if (back) {
				indx--;

				if (indx < 0) {
					if (loopFlag) {
						indx = 0;
						back = false;
					} else {
						indx = 0;
						playing = false;
					}
				}

			} else {
				indx++;

				if (indx >= spriteArray.Length) {
					if (loopFlag) {
						if (playType == PlayType.Normal) {
							indx = 0;
							back = false;
						} else {
							indx = spriteArray.Length - 1;
							back = true;
						}
					} else {
						indx    = spriteArray.Length - 1;
						playing = false;
					}
				}
			}

			// Subtracting keeps the overshoot for the next step, but at most one frame advances
			// per Update even after a long frame.
			timer				-= animationTime;
			targetImage.sprite	 = spriteArray[indx];
		}
	}



	public void Play() {
		playing			  = true;
		back			  = false;
		timer			  = 0.0f;
		indx			  = 0;
		targetImage.sprite = spriteArray[indx];
		targetImage.enabled = true;
	}

	public void PlayRandom() {
		playing			   = true;
		back               = false;
		timer			   = 0.0f;
		// Random.Range with int arguments excludes the upper bound, so any index from 0 to
		// Length-1 can be chosen.
		indx = Random.Range(0, spriteArray.Length);
		targetImage.sprite = spriteArray[indx];
		targetImage.enabled= true;
	}

	public void SetSprite(Sprite[] _spriteArray) {
		spriteArray = _spriteArray;
	}
}
