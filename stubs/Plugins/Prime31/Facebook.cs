// Prime31 Facebook プラグインのスタンドイン: Graph の要求 (自分、友達、投稿) と結果の型。答えはすぐに返る。友達はいない
using System;
using System.Collections.Generic;

public class Facebook
{
	static readonly Facebook s_Instance = new Facebook();
	int m_PostCount;

	public static Facebook instance {
		get { return s_Instance; }
	}

	Facebook() { }

	// 自分: FacebookAndroid.LocalUserId / LocalUserName
	public void getMe(Action<string, FacebookMeResult> completionHandler)
	{
		if (completionHandler == null) return;
		if (!FacebookAndroid.isSessionValid()) completionHandler("session is not valid", null);
		else completionHandler(null, new FacebookMeResult(FacebookAndroid.LocalUserId, FacebookAndroid.LocalUserName));
	}

	// 友達: いつも空
	public void getFriends(Action<string, FacebookFriendsResult> completionHandler)
	{
		if (completionHandler == null) return;
		if (!FacebookAndroid.isSessionValid()) completionHandler("session is not valid", null);
		else completionHandler(null, new FacebookFriendsResult());
	}

	// 自分のフィードへの投稿: いつも成功し、投稿の id を返す
	public void postMessage(string message, Action<string, object> completionHandler)
	{
		if (!FacebookAndroid.isSessionValid()) {
			if (completionHandler != null) completionHandler("session is not valid", null);
			return;
		}
		m_PostCount++;
		var result = new Dictionary<string, object>();
		result["id"] = FacebookAndroid.LocalUserId + "_" + m_PostCount;
		if (completionHandler != null) completionHandler(null, result);
	}
}

public class FacebookMeResult
{
	public string id { get; private set; }
	public string name { get; private set; }

	internal FacebookMeResult(string id, string name)
	{
		this.id = id;
		this.name = name;
	}
}

public class FacebookFriendsResult
{
	public List<FacebookFriend> data { get; private set; }

	internal FacebookFriendsResult()
	{
		data = new List<FacebookFriend>();
	}
}

public class FacebookFriend
{
	public string id { get; private set; }
	public string name { get; private set; }

	internal FacebookFriend(string id, string name)
	{
		this.id = id;
		this.name = name;
	}
}
