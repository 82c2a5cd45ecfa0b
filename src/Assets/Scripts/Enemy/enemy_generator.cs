/*
 * Loads enemy generator prefabs from Resources by name and attaches them under a given parent.
 * Each enemyGenerator_Type member names a prefab under "enemyGenerator/". Instance finds the
 * scene's enemy_generator the first time it is used and caches it.
 */
using UnityEngine;

public class enemy_generator : MonoBehaviour {

	/// <summary>
	/// ToString builds the resource path, so each name must match its prefab exactly: gen_boss_a
	/// loads "enemyGenerator/gen_boss_a". Unity serializes enum fields by number, so inserting
	/// members shifts the stored values of later ones.
	/// </summary>
	public enum enemyGenerator_Type
	{
		gen_enemy_00_slant_Z_Up,
		gen_enemy_00_slant_Z_Down,
		gen_enemy_01_straight_High,
		gen_enemy_01_straight_Low,
		gen_enemy_02_straight_High,
		gen_enemy_02_straight_Low,
		gen_enemy_03_slide_Up,
		gen_enemy_03_slide_Down,
		gen_enemy_04_bobble_High,
		gen_enemy_04_bobble_Low,
		gen_enemy_05_bobble,
		gen_enemy_06_straight,
		gen_enemy_07_bounce,
		gen_enemy_08_straight,
		gen_enemy_09_hook_in,
		gen_enemy_10_straight_High,
		gen_enemy_10_straight_Low,
		gen_enemy_11_sandwich,
		gen_enemy_12_straight_High,
		gen_enemy_12_straight_Low,
		gen_enemy_13_bobble_High,
		gen_enemy_13_bobble_Low,
		gen_enemy_14_slide_Up,
		gen_enemy_14_slide_Down,
		gen_enemy_15_straight,
		gen_enemy_16_bobble,
		gen_enemy_17_bounce,
		gen_enemy_18_straight_High,
		gen_enemy_18_straight_Low,
		gen_enemy_19_straight,
		gen_enemy_20_slant_Z_Up,
		gen_enemy_20_slant_Z_Down,
		gen_enemy_21_straight_rise_up,
		gen_enemy_22_straight_High,
		gen_enemy_22_straight_Low,
		gen_enemy_23_sandwich_Top,
		gen_enemy_23_sandwich_Bottom,
		gen_boss_a,
		gen_boss_b,
		gen_boss_c,
		gen_boss_d,
		gen_boss_e,
		gen_boss_f,
		gen_boss_g,
		gen_enemy_24_straight_High,
		gen_enemy_24_straight_Middle_High,
		gen_enemy_24_straight_Middle_Low,
		gen_enemy_24_straight_Low,
		gen_boss_d_df,
		gen_boss_d_bakabon,
	}

	public enum generator_level
	{
		EASY,
		NORMAL,
		HARD
	}
	
	private static enemy_generator _instance = null;
	/// <summary>
	/// Throws instead of returning null when no enemy_generator exists in the scene.
	/// </summary>
	public static enemy_generator Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<enemy_generator>();
				if (_instance == null)
				{
					// シーン上にオブジェクトがなければ例外を飛ばす。
					throw new System.Exception("enemy_generatorオブジェクトがシーン中に存在しません");
				}
			}
			return _instance;
		}
	}
	
	/// <summary>
	/// parent must be non-null. Returns the new instance parented under it, or logs an error and
	/// returns null when the load fails.
	/// </summary>
	public GameObject GetEnemyGenerator(GameObject parent, enemyGenerator_Type generatorType, generator_level level)
	{
		var res = Resources.Load("enemyGenerator/" + generatorType.ToString());
		// If the asset is missing, or the instance is not a GameObject, g is null and the method
		// takes the error path.
		var g = res ? Instantiate(res) as GameObject : null;
		if(g) {
			g.transform.parent = parent.transform;
			return g;
		}
		
		Debug.LogError("Failed to get Enemy Generator");
		return null;
		
	}
}
