/*
 * Gives a sprite or UI image a short coloured flash. StartFlash tints the RGB to flashColor while
 * keeping alpha. Update counts flashTimer down at flashSpeed, and at zero StopFlash sets the RGB
 * back to white. When both a SpriteRenderer and an Image are found, only the SpriteRenderer is
 * tinted.
 */
using UnityEngine;

public class Image_FlashEffect : MonoBehaviour
{
	[HideInInspector] public SpriteRenderer flash_SpriteRenderer;
	[HideInInspector] public UnityEngine.UI.Image flash_Image;

	public Color flashColor = OrangeFlashColor;
	public float flashSpeed = 2.0f;

	[HideInInspector] public bool flashOn  = false;
	[HideInInspector] public float flashTimer = 0;

	public static readonly Color OrangeFlashColor = new Color(1.0f, 0.55f, 0.1f);

	/// <summary>
	/// 点滅開始
	/// </summary>
	public void StartFlash() {
		InitObj ();
		flashOn = true;
		// Flash lasts 0.2 / flashSpeed seconds: 0.1 s at the default speed of 2.
		flashTimer = 0.2f;

		// 点滅時の色をセットする。
		if (flash_SpriteRenderer) {
			flash_SpriteRenderer.color = new Color (flashColor.r, flashColor.g, flashColor.b, flash_SpriteRenderer.color.a);
		} else if (flash_Image) {
			flash_Image.color = new Color (flashColor.r, flashColor.g, flashColor.b, flash_Image.color.a);
		}
	}

	/// <summary>
	/// 点滅停止
	/// </summary>
	public void StopFlash() {
		flashOn    = false;
		flashTimer = 0.0f;

		// 点滅後の色をセットする。
		if (flash_SpriteRenderer) {
			flash_SpriteRenderer.color = new Color (1.0f, 1.0f, 1.0f, flash_SpriteRenderer.color.a);
		} else if (flash_Image) {
			flash_Image.color = new Color (1.0f, 1.0f, 1.0f, flash_Image.color.a);
		}
	}

	/// <summary>
	/// メンバ変数にコンポーネントを格納する。
	/// </summary>
	private void InitObj() {
		// Checks this object first, then its children; references already found are kept, so later
		// calls skip the search.
		if (!flash_SpriteRenderer) {
			flash_SpriteRenderer = GetComponent<SpriteRenderer>();
		}
		if (!flash_SpriteRenderer) {
			flash_SpriteRenderer = GetComponentInChildren<SpriteRenderer>();
		}

		if (!flash_Image) {
			flash_Image = GetComponent<UnityEngine.UI.Image>();
		}
		if (!flash_Image) {
			flash_Image = GetComponentInChildren<UnityEngine.UI.Image>();
		}
	}

	/// <summary>
	/// Stores the colour and speed for later StartFlash calls without starting a flash.
	/// </summary>
	public void Init(Color flash_color, float flash_speed = 2.0f) {
		InitObj ();
		flashColor = flash_color;
		flashSpeed = flash_speed;
	}

	/// <summary>
	/// Cancels any flash and changes only alpha. It uses the cached renderers, so nothing changes
	/// until StartFlash or Init has found them.
	/// </summary>
	public void SetAlpha(float alpha) {
		flashOn    = false;
		flashTimer = 0.0f;

		// 点滅後の色をセットする。
		if (flash_SpriteRenderer) {
			flash_SpriteRenderer.color = new Color (flash_SpriteRenderer.color.r, flash_SpriteRenderer.color.g, flash_SpriteRenderer.color.b, alpha);
		} else if (flash_Image) {
			flash_Image.color = new Color (flash_Image.color.r, flash_Image.color.g, flash_Image.color.b, alpha);
		}
	}

	/// <summary>
	/// 点滅の時間によって、点滅の終了を判定する。
	/// </summary>
	void Update ()
	{
		if (flashOn) {
			flashTimer -= Time.deltaTime * flashSpeed;
			if (flashTimer <= 0) {
				StopFlash ();
			}
		}
	}
}
