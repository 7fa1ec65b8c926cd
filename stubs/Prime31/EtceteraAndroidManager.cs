// Stand-in for Prime31's EtceteraAndroidManager: the answers of the native review prompt. The
// player's answer comes from the host or a test through the public methods.
using System;

public static class EtceteraAndroidManager
{
	public static event Action askForReviewDontAskAgainEvent;
	public static event Action askForReviewRemindMeLaterEvent;
	public static event Action askForReviewWillOpenMarketEvent;

	public static void askForReviewDontAskAgain ()
	{
		if (askForReviewDontAskAgainEvent != null) askForReviewDontAskAgainEvent();
	}

	public static void askForReviewRemindMeLater ()
	{
		if (askForReviewRemindMeLaterEvent != null) askForReviewRemindMeLaterEvent();
	}

	public static void askForReviewWillOpenMarket ()
	{
		if (askForReviewWillOpenMarketEvent != null) askForReviewWillOpenMarketEvent();
	}
}
