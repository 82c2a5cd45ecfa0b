/*
 * Shows a repeating ripple that grows and fades behind a sprite or UI image. Awake copies the
 * object's SpriteRenderer (or, failing that, its Image) onto a new "part" inside a new "Container"
 * child. Update grows the container's scale and lowers the part's alpha, restarting once the
 * ripple passes maxExpandSize. DestroyEffect removes the copy and stops the updates.
 */
using UnityEngine;

public class Image_ExpandRipple : MonoBehaviour {

	public float expand_size = 20.0f;
	public float expand_speed = 100.0f;

	private GameObject container;
	private GameObject part;
	private UnityEngine.UI.Image partImage;
	private SpriteRenderer partSprite;
	private Vector2 partsize;

	private float startSize = 1.0f;
	private float expand = 1.0f;
	private float maxExpandSize;

	private bool isImage;
	private bool isDisabled;

	void Awake () {
		SpriteRenderer sr = GetComponent<SpriteRenderer>();
		UnityEngine.UI.Image image = null;

		if (!sr) {
			image = GetComponent<UnityEngine.UI.Image> ();
			if (!image) {
				Debug.Log (gameObject.name + " expand ripple init error");
				return;
			}
			isImage = true;
		}

		container = new GameObject ();
		part = new GameObject ();
		
		container.transform.SetParent (gameObject.transform);
		container.transform.localPosition = Vector3.zero;
		container.transform.localScale    = Vector3.one;
		container.transform.localEulerAngles = Vector3.one;
		container.name = "Container";
		
		if (part) {
			part.transform.SetParent (container.transform);
			part.transform.localPosition = Vector3.zero;
			part.transform.localScale    = Vector3.one;
			if (isImage) {
				part.AddComponent<UnityEngine.UI.Image> ();
				UnityEngine.UI.Image obj = part.GetComponent<UnityEngine.UI.Image> ();
				obj.gameObject.layer = image.gameObject.layer;
				obj.sprite = image.sprite;
				obj.rectTransform.sizeDelta = image.rectTransform.sizeDelta;
				partsize = image.rectTransform.sizeDelta;
			} else {
				part.AddComponent<SpriteRenderer> ();
				SpriteRenderer obj = part.GetComponent<SpriteRenderer> ();
				obj.gameObject.layer = sr.gameObject.layer;
				obj.sprite = sr.sprite;
				obj.material = sr.material;
				// One sorting step lower, so the copy draws behind the source sprite.
				obj.sortingOrder = sr.sortingOrder - 1;
				// Pixel size of the sprite's texture area.
				partsize = sr.sprite.textureRect.size;
			}
		}
		
		part.transform.SetParent (container.transform);
		part.transform.localPosition = Vector3.zero;
		part.transform.localScale    = Vector3.one;
		part.transform.localEulerAngles = Vector3.zero;
		part.name = "part";
		
		// Stored as reciprocals so expand counts pixels: for a 100-pixel-wide sprite, expand 20
		// gives X scale 1 + 20/100 = 1.2.
		partsize = new Vector2 (1.0f / partsize.x, 1.0f / partsize.y);
		
		if (isImage) {
			partImage = part.GetComponent<UnityEngine.UI.Image> ();
		} else {
			partSprite = part.GetComponent<SpriteRenderer>();
		}

		// With startSize at 1 this equals expand_size.
		maxExpandSize = startSize * expand_size;
	}

	/// <summary>
	/// Only the copy is destroyed; the empty container stays under this object.
	/// </summary>
	public void DestroyEffect() {
		Destroy (part);
		isDisabled = true;
		this.enabled = false;
	}
	
	// Update is called once per frame
	void Update () {
		if (isDisabled) {
			return;
		}

		expand = expand + expand_speed * Time.deltaTime;

		// With the defaults, expand goes from 1 to 20 in about (20 − 1)/100 = 0.19 s, then
		// restarts at 1.
		if (expand > maxExpandSize) {
			expand = 1.0f;
		}

		container.transform.localScale = new Vector3 (startSize + expand * partsize.x, startSize + expand * partsize.y, startSize);
		
		if (isImage) {
			// Alpha is 1 − expand/expand_size: 0.95 at a restart, falling toward 0 just before the
			// next one.
			partImage.color = new Color (partImage.color.r, partImage.color.g, partImage.color.b, 1.0f - expand / expand_size);
		} else {	
			partSprite.color = new Color (partSprite.color.r, partSprite.color.g, partSprite.color.b, 1.0f - expand / expand_size);
		}

	}
}
