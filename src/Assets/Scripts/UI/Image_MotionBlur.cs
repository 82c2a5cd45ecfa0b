/*
 * Fakes motion blur by trailing blurStrength translucent copies of the sprite or UI image behind
 * this object. Awake builds the copies as children. Start fills a history of world positions. Each
 * Update pushes the current position and moves copy j to where the object was j × blurDistance
 * frames earlier. DestroyEffect removes the copies and stops the updates.
 */
using UnityEngine;
using System.Collections.Generic;

public class Image_MotionBlur : MonoBehaviour {

	public int blurStrength = 5;	
	public int blurDistance = 2;		
	
	private GameObject[]	parts;
	private List<Vector3>	trail;
	private bool			isDisabled;

	void Awake () {
		bool			   isImage = false;
		SpriteRenderer		sr;
		sr = GetComponent<SpriteRenderer>();
		UnityEngine.UI.Image image = null;
		GameObject		   target;
		
		if (!sr) {
			image = GetComponent<UnityEngine.UI.Image> ();
			if (!image) {
				Debug.Log (gameObject.name + " motion blur init error");
				return;
			}
			isImage = true;
		}

		target = new GameObject ();
		if (target) {
			target.transform.SetParent (gameObject.transform);
			target.transform.localPosition = Vector3.zero;
			target.transform.localScale    = Vector3.one;
			if (isImage) {
				target.AddComponent<UnityEngine.UI.Image> ();
				UnityEngine.UI.Image obj = target.GetComponent<UnityEngine.UI.Image> ();
				obj.gameObject.layer = image.gameObject.layer;
				obj.sprite = image.sprite;
				obj.rectTransform.sizeDelta = image.rectTransform.sizeDelta;
			} else {
				target.AddComponent<SpriteRenderer> ();
				SpriteRenderer obj = target.GetComponent<SpriteRenderer> ();
				obj.gameObject.layer = sr.gameObject.layer;
				obj.sprite = sr.sprite;
				obj.material = sr.material;
				// One sorting step lower, so the copies draw behind the source sprite.
				obj.sortingOrder = sr.sortingOrder - 1;
			}
		}

		//部品をインスタンス化
		parts = new GameObject[blurStrength];
		for (int i = 0; i < blurStrength; i++) {
			if (i == 0) {
				parts [i] = target;
			} else {
				// Cloned from the first copy, so every copy shares its sprite, layer, size and
				// sorting.
				parts [i] = Instantiate (parts [0]) as GameObject;
				if (parts [i]) {
					parts [i].transform.SetParent (gameObject.transform);
					parts [i].transform.localPosition = Vector3.zero;
					parts [i].transform.localScale    = Vector3.one;
				}
			}
			parts[i].transform.localEulerAngles = Vector3.zero;
			parts[i].name = "part" + i;
			if (isImage) {
				// Alpha falls with i: with blurStrength 5, copy 0 gets (1 − 1/6) × 0.5 ≈ 0.42 and
				// copy 4 gets (1 − 5/6) × 0.5 ≈ 0.08.
				parts[i].GetComponent<UnityEngine.UI.Image>().color = new Color(1,1,1,(1-(i+1)*1f/(blurStrength+1))*0.5f);
			} else {
				parts[i].GetComponent<SpriteRenderer>().color = new Color(1,1,1,(1-(i+1)*1f/(blurStrength+1))*0.5f);
			}
		}
	}

	public void DestroyEffect() {
		for (int i = 0; i < parts.Length; i++) {
			Destroy (parts [i]);
		}
		isDisabled = true;
		this.enabled = false;
	}

	void  Start (){
		if (ReferenceEquals (trail, null)) {
			trail = new List<Vector3> ();
		}
		// The deepest index read is (blurStrength − 1) × blurDistance, so this length always
		// covers it; the defaults give 11 entries.
		int trailLength = blurStrength * blurDistance + 1;
		for (int i = 0; i < trailLength; i++) {
			// Filling with the current position keeps all copies on the object until it moves.
			trail.Add (transform.position);
		}
	}
	
	void Update () {
		if (isDisabled) {
			return;
		}

		trail.Insert (0, transform.position);
		trail.RemoveAt (trail.Count - 1);
		for (int j = 0; j < parts.Length; j++) {
			// The lag is counted in frames, so the trail's length on screen depends on frame rate;
			// copy 0 sits at the current position.
			parts [j].transform.position = trail [j * blurDistance];
		}
	}
}
