// プッシュ通知プラグインのスタンドイン: PushNotificationRegisterer。この端末の決まったデバイストークンをすぐに持つ
using UnityEngine;

public class PushNotificationRegisterer : MonoBehaviour
{
	// スタンドインの端末のトークン (実行ごとに変わらない)
	static readonly string s_DeviceToken = "standin-" + new System.Guid("6f1c2a4e-8b3d-4e5f-9a7b-0c1d2e3f4a5b").ToString("N");

	public string deviceToken {
		get { return s_DeviceToken; }
	}
}
