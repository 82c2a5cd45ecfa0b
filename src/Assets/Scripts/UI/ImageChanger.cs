/*
 * Walks this object's whole transform subtree once at start and replaces each sprite on an Image,
 * and the three state sprites on each sprite-swap Button, with whatever the SpriteHolder returns
 * for it. Nothing is changed when SceneManager returns no SpriteHolder.
 */
using UnityEngine;
using UnityEngine.UI;

// このスクリプトはImageコンポーネントを取得し、そのImageがついているオブジェクトの子からもImageを取得して
// スプライトを高解像度設定(SpriteHolder)に差し替えます。
public class ImageChanger : MonoBehaviour
{
	SpriteHolder spriteHolder;

	void Start()
	{
		spriteHolder = SceneManager.GetSpriteHolder();	// 高解像度設定を取得

		if ( spriteHolder != null )
		{
			ChangeImage( this.transform );
		}
	}

	// 引数で指定されたTransformからボタンと画像を取得し、高解像度設定に差し替えます
	void ChangeImage( Transform _t )
	{
		Image	img = _t.GetComponent<Image>();
		if ( img != null )
		{
			img.sprite = spriteHolder.GetSprite( img.sprite );
		}

		Button	btn = _t.GetComponent<Button>();

		if ( btn != null && btn.transition == Selectable.Transition.SpriteSwap )
		{
			// A fresh SpriteState is built rather than a copy, so any state sprite other than the
			// three assigned below is left unset on the button.
			SpriteState	spriteState = new SpriteState();

			SpriteState	base_spriteState = btn.spriteState;
			spriteState.disabledSprite = spriteHolder.GetSprite( base_spriteState.disabledSprite ); 
			spriteState.highlightedSprite = spriteHolder.GetSprite( base_spriteState.highlightedSprite );
			spriteState.pressedSprite = spriteHolder.GetSprite( base_spriteState.pressedSprite );		// ボタン情報の押下時画像の名前で検索・取得 (無ければそのまま)

			btn.spriteState = spriteState;
		}

		for ( int i = 0; i < _t.childCount; i++ )
		{
			Transform	child = _t.GetChild( i );

			ChangeImage( child );
		}
	}

}
