using UnityEngine;

//----------------------------------------------------------------------
/// フェイスヒップブックのデータ
/// プロフィール・主人公のコメント・フレンドの返信はシーンで設定する
//----------------------------------------------------------------------
public class FHBManager : MonoBehaviour
{
	// プロフィール
	[System.Serializable]
	public class Profile
	{
		public string name;			// 名前
		public string age;			// 年齢
		public string materTitle;	// 出身校の見出し
		public string mater;		// 出身校
		public string favorite;		// 好きなもの
		public string things;		// 好きなもの (続き)
		public string hip;			// おしり
		public string introduction;	// 自己紹介
	}

	// 主人公のコメント (囚人ごと)
	[System.Serializable]
	public class Coment
	{
		public string[] title;		// タイトル
		public string[] coment;		// 本文
	}

	// フレンドの返信
	[System.Serializable]
	public class Replay
	{
		public int id;				// フレンドID (Defines.FriendID)
		public string name;			// 名前
		public string[] title;		// タイトル (UserData.friendComent の番号)
		public string[] coment;		// 本文 (UserData.friendComent の番号)
	}

	// [0]:主人公 [1～15]:フレンド (FriendID + 1)
	[SerializeField]
	private Profile[] profile;
	// 囚人ごと (UserData.LastPowerUp 0～5) に10件
	[SerializeField]
	private Coment[] coment;
	// フレンドID順の返信
	[SerializeField]
	private Replay[] replay;
	// フレンドID順の返信 (ヨイショの時)
	[SerializeField]
	private Replay[] replayGood;

	/// <summary>
	/// Returns the serialized array itself, so edits by callers change the manager's data.
	/// </summary>
	public Profile[] GetProfile()
	{
		return profile;
	}

	public Coment[] GetComent()
	{
		return coment;
	}

	// _good: ヨイショ (UserData.friendGood)  _id: フレンドID
	public Replay GetReplay(bool _good, int _id)
	{
		// Both arrays are in friend id order, so the same index selects the same friend.
		return _good ? replayGood[_id] : replay[_id];
	}

	// フレンドの顔アイコン (番号はクラブのキャラ絵と同じ FriendID + 2)
	public static Texture2D GetFaceTexture(Defines.FriendID _id)
	{
		// Friend id 0 gives "ui_fhb_face_02". Resources.Load returns null if no texture exists at
		// that path.
		string path = "ui_fhb_face_" + string.Format("{0:D2}", (int)_id + 2);
		return Resources.Load("Menu/Icon/" + path) as Texture2D;
	}
}
