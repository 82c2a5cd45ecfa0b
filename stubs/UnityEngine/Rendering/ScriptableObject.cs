// UnityEngine スタンドイン: ScriptableObject (シーンに置かないデータのアセットの基底)
namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		// コードから作るデータのアセット (名前は空)
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)System.Activator.CreateInstance(typeof(T), true);
		}
	}
}
