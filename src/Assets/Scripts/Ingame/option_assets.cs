/*
 * Serves prefabs from two arrays filled in the inspector, through a lazily found scene instance;
 * each getter is a plain array lookup by the caller's index.
 */
using UnityEngine;

//----------------------------------------------------------------------
/// オプション (お供) のプレハブと、オプションが持つ銃のプレハブ
/// optionAsset は ActorOption.option_character、optionGunAsset は ActorOption.option_Weapon の値で引く
//----------------------------------------------------------------------
public class option_assets : MonoBehaviour {

	private static option_assets _instance = null;
	public static option_assets Instance {
		get {
			if (_instance == null) {
				_instance = GameObject.FindObjectOfType<option_assets>();

				if (_instance == null) {
					throw new System.Exception("option_assetsオブジェクトがシーン中に存在しません");
				}
			}
			return _instance;
		}
	}

	// --------------------------
	// インスタンス変数

	public GameObject[] optionAsset;
	public GameObject[] optionGunAsset;

	public GameObject GetOptionAsset(int index)
	{
		// There is no bounds check: an index outside the array throws IndexOutOfRangeException,
		// and an unassigned slot returns null.
		return optionAsset[index];
	}

	public GameObject GetOptionGunAsset(int index)
	{
		return optionGunAsset[index];
	}
}
