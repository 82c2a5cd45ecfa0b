/*
 * Creates enemy gun objects on demand. A single scene instance is found lazily through Instance.
 * GetEnemyGun turns an enemyGun_Type into a Resources path built from the member's name,
 * instantiates that prefab and attaches it under a parent at the parent's origin. Member names
 * must therefore match prefab file names. The numeric values matter as well: boss code picks a gun
 * by adding a difficulty offset to a base member, so each Easy, Normal, Hard triple must stay
 * contiguous and in that order.
 */
using UnityEngine;

//----------------------------------------------------------------------
/// 敵の銃 (Muzzle_Shot を持つプレハブ)。Resources の enemyGun/<enemyGun_Type の名前> から作る
/// (ボスのレーザー enemyGun/enemy_gun_laser と同じフォルダ、enemy_generator と同じ作り方)
//----------------------------------------------------------------------
public class enemy_guns : MonoBehaviour {

	// 0 (NONE) は「銃なし」: ActorPath.PathData.enemyGun は初期値のまま (0) なら銃を替えない。
	// ボスの銃は Easy, Normal, Hard の順に並ぶ: 呼び出し側が Easy の値に難易度 (0〜2) を足す
	// (boss_d / boss_g の GetGunDifficulty は Normal から 1、Hard から 2 を引いて Easy に戻す)
	public enum enemyGun_Type
	{
		NONE,
		Fwd_1Way,

		// Boss_a.cs は口の武器をこの 2 つに難易度を足して選ぶ
		Boss_A_Easy_Mouth_Weapon1 = 25,
		Boss_A_Normal_Mouth_Weapon1,
		Boss_A_Hard_Mouth_Weapon1,
		Boss_A_Easy_Mouth_Weapon2 = 28,
		Boss_A_Normal_Mouth_Weapon2,
		Boss_A_Hard_Mouth_Weapon2,

		// 社畜 (boss_b_employee) は Normal に難易度を足す。Hard の次は社長の銃
		Boss_B_Normal_Shachiku_Gun1,
		Boss_B_Hard_Shachiku_Gun1,
		// 社長 (boss_b_shachou) は難易度なしの名前 (= Easy) に難易度を足す
		Boss_B_Burumu_Gun1,
		Boss_B_Normal_Burumu_Gun1,
		Boss_B_Hard_Burumu_Gun1,
		Boss_B_Buttock_Gun1,
		Boss_B_Normal_Buttock_Gun1,
		Boss_B_Hard_Buttock_Gun1,

		Boss_C_Easy_Head_Gun1,
		Boss_C_Normal_Head_Gun1,
		Boss_C_Hard_Head_Gun1,
		Boss_C_Easy_Head_Gun2,
		Boss_C_Normal_Head_Gun2,
		Boss_C_Hard_Head_Gun2,
		Boss_C_Easy_Head_Gun3,
		Boss_C_Normal_Head_Gun3,
		Boss_C_Hard_Head_Gun3,
		Boss_C_Easy_Head_Death,
		Boss_C_Normal_Head_Death,
		Boss_C_Hard_Head_Death,

		Boss_D_Easy_RotateWay,
		Boss_D_Normal_RotateWay,
		Boss_D_Hard_RotateWay,
		Boss_D_Easy_CircleMultiWay,
		Boss_D_Normal_CircleMultiWay,
		Boss_D_Hard_CircleMultiWay,
		Boss_D_Easy_Rockets,
		Boss_D_Normal_Rockets,
		Boss_D_Hard_Rockets,
		Boss_D_Easy_Burst,
		Boss_D_Normal_Burst,
		Boss_D_Hard_Burst,
		Boss_D_Easy_16Spread_Up,
		Boss_D_Normal_16Spread_Up,
		Boss_D_Hard_16Spread_Up,
		Boss_D_Easy_16Spread_Down,
		Boss_D_Normal_16Spread_Down,
		Boss_D_Hard_16Spread_Down,
		Boss_D_Easy_RotateWay_bakabon,
		Boss_D_Normal_RotateWay_bakabon,
		Boss_D_Hard_RotateWay_bakabon,
		Boss_D_Easy_CircleMultiWay_bakabon,
		Boss_D_Normal_CircleMultiWay_bakabon,
		Boss_D_Hard_CircleMultiWay_bakabon,
		Boss_D_Easy_Rockets_bakabon,
		Boss_D_Normal_Rockets_bakabon,
		Boss_D_Hard_Rockets_bakabon,
		Boss_D_Easy_Burst_bakabon,
		Boss_D_Normal_Burst_bakabon,
		Boss_D_Hard_Burst_bakabon,
		Boss_D_Easy_16Spread_Up_bakabon,
		Boss_D_Normal_16Spread_Up_bakabon,
		Boss_D_Hard_16Spread_Up_bakabon,
		Boss_D_Easy_16Spread_Down_bakabon,
		Boss_D_Normal_16Spread_Down_bakabon,
		Boss_D_Hard_16Spread_Down_bakabon,

		Boss_E_Easy_Head_Gun,
		Boss_E_Normal_Head_Gun,
		Boss_E_Hard_Head_Gun,

		Boss_F_Easy_Balloon_Multiway,
		Boss_F_Normal_Balloon_Multiway,
		Boss_F_Hard_Balloon_Multiway,

		Boss_G_Easy_Left_Chest,
		Boss_G_Normal_Left_Chest,
		Boss_G_Hard_Left_Chest,
		Boss_G_Easy_Right_Chest,
		Boss_G_Normal_Right_Chest,
		Boss_G_Hard_Right_Chest,
		Boss_G_Easy_Arm_Gun,
		Boss_G_Normal_Arm_Gun,
		Boss_G_Hard_Arm_Gun,
		Boss_G_Easy_Leg_Gun,
		Boss_G_Normal_Leg_Gun,
		Boss_G_Hard_Leg_Gun,
	}

	private static enemy_guns _instance = null;
	public static enemy_guns Instance
	{
		get
		{
			// Unity's == null is also true for a destroyed object, so a cached reference to a
			// destroyed instance is replaced by a fresh search.
			if (_instance == null)
			{
				_instance = FindObjectOfType<enemy_guns>();
				if (_instance == null)
				{
					// シーン上にオブジェクトがなければ例外を飛ばす。
					throw new System.Exception("enemy_gunsオブジェクトがシーン中に存在しません");
				}
			}
			return _instance;
		}
	}

	// 銃を作って parent の子にする (位置は parent の位置。Muzzle_Shot.CreateGun と同じ置き方)
	public GameObject GetEnemyGun(GameObject parent, enemyGun_Type gunType)
	{
		// The member name is the file name; for example, Boss_D_Hard_Burst loads
		// enemyGun/Boss_D_Hard_Burst. If the loaded asset is not a GameObject, the as cast yields
		// null and the error branch runs.
		var g = Instantiate(Resources.Load("enemyGun/" + gunType.ToString())) as GameObject;
		if(g) {
			// Assigning parent keeps the world transform, so scale and local position are reset
			// afterwards to put the gun exactly on the parent's origin at the parent's scale.
			g.transform.parent = parent.transform;
			g.transform.localScale = Vector3.one;
			g.transform.localPosition = Vector3.zero;
			return g;
		}

		Debug.LogError("Failed to get Enemy Gun");
		return null;
	}
}
