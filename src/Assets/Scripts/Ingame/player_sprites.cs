/*
 * Returns the player's head sprite for a Head_Sprite value, from an array filled in the inspector
 * and held by a lazily found scene instance.
 */
using UnityEngine;

//----------------------------------------------------------------------
/// プレイヤーの顔の絵 (boss_c_sprites と同じ持ち方: 列挙の値で引く配列)
//----------------------------------------------------------------------
public class player_sprites : MonoBehaviour {

	private static player_sprites _instance = null;
	public static player_sprites Instance {
		get {
			if (_instance == null) {
				_instance = GameObject.FindObjectOfType<player_sprites>();

				if (_instance == null) {
					throw new System.Exception("player_spritesオブジェクトがシーン中に存在しません");
				}
			}
			return _instance;
		}
	}

	// --------------------------
	// インスタンス変数

	public Sprite[] head;

	public enum Head_Sprite
	{
		NORMAL,
		LEFT,
		RIGHT,
		DEATH,
	}

	public Sprite GetPlayerSprite(Head_Sprite sprite)
	{
		// The enum value is the index, from NORMAL 0 through DEATH 3, so head must list the
		// sprites in that order; an array shorter than that throws.
		return head[(int)sprite];
	}
}
