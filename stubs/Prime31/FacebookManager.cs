// Stand-in for Prime31's FacebookManager: the events the Facebook sign-in raises. The Facebook
// stand-in raises the session's opening; its sign-in does not fail, so the failure events that the
// game listens to are never raised here.
using System;

public static class FacebookManager
{
	public static event Action sessionOpenedEvent;
	public static event Action<string> loginFailedEvent;
	public static event Action reauthorizationSucceededEvent;
	public static event Action<string> reauthorizationFailedEvent;

	public static void sessionOpened ()
	{
		if (sessionOpenedEvent != null) sessionOpenedEvent();
	}
}
