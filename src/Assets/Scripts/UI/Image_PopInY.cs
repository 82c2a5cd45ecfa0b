/*
 * Gives a vertical pop. StartPopIn stretches Y scale to popSize times its Awake value, and Update
 * shrinks it linearly at popSpeed per second back to that value, holding during event pause. With
 * the defaults, 1.5 returns to 1 in 0.05 s.
 */
using UnityEngine;

public class Image_PopInY : MonoBehaviour {

	private float startScaleY;
	private float currentScaleY;
	[SerializeField] private float popSize	  = 1.5f;
	[SerializeField] private float popSpeed	  = 10.0f;
	private bool isFinished					  = true;

	void Awake () {
		currentScaleY = startScaleY = this.transform.localScale.y;

		isFinished = true;
	}
	
	public void StartPopIn () {
		currentScaleY = startScaleY * popSize;

		isFinished = false;
	}
	
	// Update is called once per frame
	void Update () {
		if (isFinished) {
			return;	
		}

		if(EventManager.IsEventPause)
		{
			return;
		}

		currentScaleY -= Time.deltaTime * popSpeed;
		if (currentScaleY < startScaleY) {
			currentScaleY = startScaleY;

			isFinished	  = true;
		}

		this.transform.localScale = new Vector3(this.transform.localScale.x, currentScaleY, this.transform.localScale.z);
	}
}
