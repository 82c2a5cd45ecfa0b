// プレハブ表: Resources のパス (末尾 * で前方一致) ごとに、プレハブが持つコンポーネントとコードが読むデータ
using UnityEngine;

public static class PrefabTable
{
	public static void Register()
	{
	}
}
