/*
 * Creates enemy path objects: a lazily found scene instance loads the prefab named after an
 * enemyPath_Type member from Resources, instantiates it and attaches it under a parent.
 */
using UnityEngine;

//----------------------------------------------------------------------
/// 敵の移動経路 (ActorPath を持つプレハブ)。Resources の enemyPath/<enemyPath_Type の名前> から作る
/// (enemy_generator と同じ作り方)
//----------------------------------------------------------------------
public class enemy_paths : MonoBehaviour {

	public enum enemyPath_Type
	{
		path_enemy_02_straight_High,
		path_enemy_02_straight_Low,
	}

	public enum path_level
	{
		NORMAL,
	}

	private static enemy_paths _instance = null;
	public static enemy_paths Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<enemy_paths>();
				if (_instance == null)
				{
					// シーン上にオブジェクトがなければ例外を飛ばす。
					throw new System.Exception("enemy_pathsオブジェクトがシーン中に存在しません");
				}
			}
			return _instance;
		}
	}

	public GameObject GetEnemyPath(GameObject parent, enemyPath_Type pathType, path_level level)
	{
		var g = Instantiate(Resources.Load("enemyPath/" + pathType.ToString())) as GameObject;
		if(g) {
			// Only the parent is set here. Because reparenting keeps the world transform, the path
			// keeps the position and scale it was instantiated with, unlike GetEnemyGun, which
			// resets them.
			g.transform.parent = parent.transform;
			return g;
		}

		Debug.LogError("Failed to get Enemy Path");
		return null;
	}
}
