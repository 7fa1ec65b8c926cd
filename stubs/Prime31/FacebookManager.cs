// Stand-in for Prime31's FacebookManager: the events the Facebook sign-in raises. The Facebook
// stand-in raises them; a host or test may raise them too through the public methods.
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

	public static void loginFailed (string error)
	{
		if (loginFailedEvent != null) loginFailedEvent(error);
	}

	public static void reauthorizationSucceeded ()
	{
		if (reauthorizationSucceededEvent != null) reauthorizationSucceededEvent();
	}

	public static void reauthorizationFailed (string error)
	{
		if (reauthorizationFailedEvent != null) reauthorizationFailedEvent(error);
	}
}
