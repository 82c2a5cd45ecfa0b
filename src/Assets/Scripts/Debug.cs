using UnityEngine;

/// <summary>
/// UnityエンジンのDebugクラスと同じ構文でログ出力を可能に.<br/>
///
/// 製品版では出力しない.<br/>
///
/// 引き継ぎのし易さ向上の為に、基本的に公式の Debug クラスと同じ用に使用出来る様に.<br/>
///
/// </summary>
public class Debug {

	/// <summary>
	/// Being in the global namespace, this class takes precedence over UnityEngine.Debug, so plain
	/// Debug.Log calls land here and print nothing, because every body is empty.
	/// </summary>
	public Debug(){}

	/// <summary>
	/// ログを出力する.
	/// </summary>
	public static void Log( object _message ){
	}
	/// <summary>
	/// ログを出力する.
	/// </summary>
	public static void Log( object _message, Object _context ){
	}
	/// <summary>
	/// エラーのログを出力する.
	/// </summary>
	public static void LogError( object _message ){
	}
	/// <summary>
	/// エラーのログを出力する.
	/// </summary>
	public static void LogError( object _message, Object _context ){
	}
	/// <summary>
	/// 警告のログを出力する.
	/// </summary>
	public static void LogWarning( object _message ){
	}
	/// <summary>
	/// 警告のログを出力する.
	/// </summary>
	public static void LogWarning( object _message, Object _context ){
	}
	/// <summary>
	/// 例外のログを出力する.
	/// </summary>
	public static void LogException( System.Exception _exception ){
	}
	/// <summary>
	/// 例外のログを出力する.
	/// </summary>
	public static void LogException( System.Exception _exception, Object _context ){
	}
	/// <summary>
	/// 座標間に赤色のラインを描く.
	/// </summary>
	/// <param name="start">開始座標</param>
	/// <param name="end">終了座標</param>
	public static void DrawLine( Vector3 start, Vector3 end, Color color ){
	}
	/// <summary>
	/// 座標間に赤色のラインを描く.
	/// </summary>
	/// <param name='start'>
	/// 開始座標.
	/// </param>
	/// <param name='dir'>
	/// 方向.
	/// </param>
	public static void DrawRay( Vector3 start, Vector3 dir, Color color, float duration, bool depthTest ){
	}

	/// <summary>
	/// デバッグモードか取得する
	/// </summary>
	public static bool isDebugBuild{
		get{
			// Must stay fully qualified: an unqualified Debug names this class, so the getter
			// would call itself until the stack overflows.
			return UnityEngine.Debug.isDebugBuild;
		}
	}
}
