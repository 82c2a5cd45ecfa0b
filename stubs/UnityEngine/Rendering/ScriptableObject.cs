// UnityEngine スタンドイン: ScriptableObject (シーンに置かないデータのアセットの基底)
namespace UnityEngine
{
	public class ScriptableObject : Object
	{
	}
}
