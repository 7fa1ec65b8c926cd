// Stand-in for Prime31's GPGManager: the events of the Play Games sign-in. PlayGameServices raises
// them; a host or test may raise them too through the public methods.
using System;

public static class GPGManager
{
	public static event Action<string> authenticationSucceededEvent;
	public static event Action<string> authenticationFailedEvent;

	public static void authenticationSucceeded (string playerId)
	{
		if (authenticationSucceededEvent != null) authenticationSucceededEvent(playerId);
	}

	public static void authenticationFailed (string error)
	{
		if (authenticationFailedEvent != null) authenticationFailedEvent(error);
	}
}
