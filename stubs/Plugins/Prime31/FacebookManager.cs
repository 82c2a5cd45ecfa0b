// Prime31 Facebook プラグイン (Android) のスタンドイン: FacebookManager のイベント。ログインと再認可は失敗しないので loginFailedEvent は来ない
using System;
using Prime31;

public static class FacebookManager
{
#pragma warning disable CS0067
	public static event Action<P31Error> loginFailedEvent;
#pragma warning restore CS0067
	public static event Action sessionOpenedEvent;
	public static event Action reauthorizationSucceededEvent;
	public static event Action<P31Error> reauthorizationFailedEvent;

	internal static void OnSessionOpened()
	{
		if (sessionOpenedEvent != null) sessionOpenedEvent();
	}

	internal static void OnReauthorizationSucceeded()
	{
		if (reauthorizationSucceededEvent != null) reauthorizationSucceededEvent();
	}

	internal static void OnReauthorizationFailed(P31Error error)
	{
		if (reauthorizationFailedEvent != null) reauthorizationFailedEvent(error);
	}
}
