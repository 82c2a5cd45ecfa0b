// Prime31 Facebook プラグイン (Android) のスタンドイン: FacebookAndroid。ログインはすぐに成功し、この端末のユーザーになる
using System.Collections.Generic;

public static class FacebookAndroid
{
	// この端末の Facebook ユーザー (起動時に NetEnv.LoadSettings が設定ファイル NetSettings.json の facebook から入れる)
	public static string LocalUserId = "100000000000001";
	public static string LocalUserName = "Osirius Player";

	static bool s_SessionValid;
	static readonly List<string> s_Permissions = new List<string>();

	public static bool isSessionValid()
	{
		return s_SessionValid;
	}

	// 許可を求めた読み取りの権限でログインし、すぐに sessionOpenedEvent を送る
	public static void loginWithReadPermissions(string[] permissions)
	{
		// Succeeds at once and grants every requested permission with no login dialog, unlike the
		// real plugin, which opens Facebook login.
		s_SessionValid = true;
		Grant(permissions);
		FacebookManager.OnSessionOpened();
	}

	public static void logout()
	{
		s_SessionValid = false;
		s_Permissions.Clear();
	}

	// 今のセッションの権限 (名前の文字列)
	public static List<object> getSessionPermissions()
	{
		var list = new List<object>();
		if (s_SessionValid) foreach (string p in s_Permissions) list.Add(p);
		return list;
	}

	// 投稿の権限を足す。結果は次のフレームに届く (呼び手は呼んだあとで待ち始める)
	public static void reauthorizeWithPublishPermissions(string[] permissions, FacebookSessionDefaultAudience defaultAudience)
	{
		if (!s_SessionValid) {
			PluginCallbacks.After(1, () => FacebookManager.OnReauthorizationFailed(new Prime31.P31Error("session is not valid")));
			return;
		}
		Grant(permissions);
		PluginCallbacks.After(1, FacebookManager.OnReauthorizationSucceeded);
	}

	static void Grant(string[] permissions)
	{
		if (permissions == null) return;
		foreach (string p in permissions)
			if (p != null && !s_Permissions.Contains(p)) s_Permissions.Add(p);
	}
}

public enum FacebookSessionDefaultAudience
{
	Everyone,
}
