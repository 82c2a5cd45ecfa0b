using UnityEngine;

//----------------------------------------------------------------------
/// インゲームのパラメータ (サーバーのマスターデータの値)。IngameParameter をひとつ持ち、その値を返すだけの窓口。
/// Load (タイトルでマスターデータを読んだ後) の前と、マスターデータが無いときは、どれも null を返す
/// (呼び出し側はそのときプレハブの値を使う)
//----------------------------------------------------------------------
public static class IngameParamManager
{
	private static IngameParameter _ingameParameter = null;

	public static void Load()
	{
		if (_ingameParameter == null)
		{
			_ingameParameter = ScriptableObject.CreateInstance<IngameParameter>();
		}
		_ingameParameter.Load();
	}

	public static IngameParameter.PlayerParam GetPlayerParam()
	{
		if (_ingameParameter == null)
		{
			return null;
		}
		return _ingameParameter.GetPlayerParam();
	}

	public static IngameParameter.PlayerBombParam GetWideBombParam()
	{
		if (_ingameParameter == null)
		{
			return null;
		}
		return _ingameParameter.GetWideBombParam();
	}

	public static IngameParameter.PlayerBombParam GetStraightBombParam()
	{
		if (_ingameParameter == null)
		{
			return null;
		}
		return _ingameParameter.GetStraightBombParam();
	}

	public static IngameParameter.NormalEnemyParam GetNormalEnemyParam(ActorManager.enemyAsset enemy)
	{
		if (_ingameParameter == null)
		{
			return null;
		}
		return _ingameParameter.GetNormalEnemyParam(enemy);
	}

	public static IngameParameter.SpecialEnemyParam GetSpecialEnemyParam(ActorManager.enemyAsset boss)
	{
		if (_ingameParameter == null)
		{
			return null;
		}
		return _ingameParameter.GetSpecialEnemyParam(boss);
	}

	public static IngameParameter.EnemyBulletParam GetEnemyBulletParam()
	{
		if (_ingameParameter == null)
		{
			return null;
		}
		return _ingameParameter.GetEnemyBulletParam();
	}
}
