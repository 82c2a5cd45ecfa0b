// 端末のムービー再生の代わり: ここではムービーを再生できないので、読み込みはすぐに終わり、再生しても何も映らない
using UnityEngine;

//----------------------------------------------------------------------
/// ムービーを流すシーンの基底クラス (エンディング、イベントのオープニング)
//----------------------------------------------------------------------
public class MovieBase : MonoBehaviour
{
	// ムービーの読み込みが終わったか
	protected bool _movieLoadEnd = false;

	// 読み込んだムービーの名前
	private string _movieName = string.Empty;

	// ムービーの読み込み
	protected void LoadMovie(string _name)
	{
		_movieName = _name;
		// Loading is marked finished at once, so a subclass waiting on _movieLoadEnd proceeds on
		// its next check.
		_movieLoadEnd = true;
	}

	// ムービーの再生 (_cancel: タップで飛ばせるか。見たことがある時に true)
	protected void PlayMovie(bool _cancel)
	{
		// Only logs the stored name and the cancel flag; nothing is played and no completion is
		// signalled.
		Debug.Log("PlayMovie " + _movieName + " cancel=" + _cancel);
	}
}
