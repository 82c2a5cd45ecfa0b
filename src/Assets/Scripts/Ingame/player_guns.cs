/*
 * Creates player guns. GetPlayerGun loads the prefab named after a playerGun_Type member from
 * Resources and attaches it at the parent's origin. It then overwrites the gun's Muzzle_Shot
 * settings with the server parameters from IngameParamManager when those exist.
 */
using UnityEngine;

//----------------------------------------------------------------------
/// プレイヤーの銃 (Muzzle_Shot を持つプレハブ)。Resources の playerGun/<playerGun_Type の名前> から作る
/// (playerGun/player_gun_laser と同じフォルダ、enemy_generator と同じ作り方)
//----------------------------------------------------------------------
public class player_guns : MonoBehaviour {

	// IngameParameter.GetPlayerGunParam がこの値でサーバーの弾のパラメータ (9 個) を引く
	public enum playerGun_Type
	{
		/// <summary>
		/// Member names are the prefab file names under playerGun, so renaming a member breaks
		/// loading.
		/// </summary>
		player_gun_straight_level1,
		player_gun_straight_level2,
		player_gun_straight_level3,
		player_gun_straight_level4,
		player_gun_wide_level1,
		player_gun_wide_level2,
		player_gun_wide_level3,
		player_gun_wide_level4,
		player_gun_continue_power,
	}

	private static player_guns _instance = null;
	public static player_guns Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<player_guns>();
				if (_instance == null)
				{
					// シーン上にオブジェクトがなければ例外を飛ばす。
					throw new System.Exception("player_gunsオブジェクトがシーン中に存在しません");
				}
			}
			return _instance;
		}
	}

	// 銃を作って parent の子にする (位置は parent の位置。Muzzle_Shot.CreateGun と同じ置き方)
	public GameObject GetPlayerGun(GameObject parent, playerGun_Type gunType)
	{
		var g = Instantiate(Resources.Load("playerGun/" + gunType.ToString())) as GameObject;
		if(g) {
			// Reparenting keeps the world transform, so scale and position are reset after it.
			g.transform.parent = parent.transform;
			g.transform.localScale = Vector3.one;
			g.transform.localPosition = Vector3.zero;

			// サーバーの弾のパラメータ (威力、速さ、間隔、撃つ・休む時間)
			IngameParameter.PlayerGunParam param = IngameParamManager.GetPlayerGunParam(gunType);
			Muzzle_Shot gun = g.GetComponent<Muzzle_Shot>();
			// Without server data, or without a Muzzle_Shot on the prefab, the prefab's own values
			// stay in use.
			if(param != null && gun) {
				gun.bulletDamage = param.Damage;
				gun.shotSpeed = param.Speed;
				gun.reloadSpeed = param.ReloadTime;
				gun.gunOnTime = param.OnTime;
				gun.gunOffTime = param.OffTime;
			}
			return g;
		}

		Debug.LogError("Failed to get Player Gun");
		return null;
	}
}
