/*
 * Passes every parameter request to one IngameParameter object that is created when the class is
 * first used, so callers never hold that object themselves. Load fills the object, and each getter
 * hands its argument straight through and returns whatever the object gives back.
 */
using UnityEngine;

//----------------------------------------------------------------------
/// インゲームのパラメータ (サーバーのマスターデータの値)。IngameParameter をひとつ持ち、その値を返すだけの窓口。
/// Load (タイトルでマスターデータを読んだ後) の前と、マスターデータが無いときは、どれも null を返す
/// (呼び出し側はそのときプレハブの値を使う)
//----------------------------------------------------------------------
public static class IngameParamManager
{
	/// <summary>
	/// This is created in the static initializer, so the getters can be called before Load without
	/// hitting a null reference on this field.
	/// </summary>
	private static IngameParameter _ingameParameter = ScriptableObject.CreateInstance<IngameParameter>();

	public static void Load()
	{
		_ingameParameter.Load();
	}

	public static IngameParameter.PlayerParam GetPlayerParam()
	{
		return _ingameParameter.GetPlayerParam();
	}

	/// <summary>
	/// player_guns.GetPlayerGun uses this result and keeps the prefab's own values when it is null.
	/// </summary>
	public static IngameParameter.PlayerGunParam GetPlayerGunParam(player_guns.playerGun_Type gun)
	{
		return _ingameParameter.GetPlayerGunParam(gun);
	}

	public static IngameParameter.PlayerBombParam GetWideBombParam()
	{
		return _ingameParameter.GetWideBombParam();
	}

	public static IngameParameter.PlayerBombParam GetStraightBombParam()
	{
		return _ingameParameter.GetStraightBombParam();
	}

	public static IngameParameter.NormalEnemyParam GetNormalEnemyParam(ActorManager.enemyAsset enemy)
	{
		return _ingameParameter.GetNormalEnemyParam(enemy);
	}

	public static IngameParameter.SpecialEnemyParam GetSpecialEnemyParam(ActorManager.enemyAsset boss)
	{
		return _ingameParameter.GetSpecialEnemyParam(boss);
	}

	public static IngameParameter.EnemyBulletParam GetEnemyBulletParam()
	{
		return _ingameParameter.GetEnemyBulletParam();
	}
}
