// Prime31 のスタンドイン: Utils.logObject。結果を JSON にして端末のログ (UnityEngine.Debug.Log) に出す
namespace Prime31
{
	public static class Utils
	{
		public static void logObject(object obj)
		{
			UnityEngine.Debug.Log(MiniJSON.Json.Serialize(obj));
		}
	}
}
