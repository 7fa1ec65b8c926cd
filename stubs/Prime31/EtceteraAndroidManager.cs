// Stand-in for Prime31's EtceteraAndroidManager: the answers of the native review prompt. The
// player's answer comes from the host or a test through the public methods; it closes the prompt.
using System;

public static class EtceteraAndroidManager
{
	public static event Action askForReviewDontAskAgainEvent;
	public static event Action askForReviewRemindMeLaterEvent;
	public static event Action askForReviewWillOpenMarketEvent;

	public static void askForReviewDontAskAgain ()
	{
		EtceteraAndroid.reviewTitle = null;
		if (askForReviewDontAskAgainEvent != null) askForReviewDontAskAgainEvent();
	}

	public static void askForReviewRemindMeLater ()
	{
		EtceteraAndroid.reviewTitle = null;
		if (askForReviewRemindMeLaterEvent != null) askForReviewRemindMeLaterEvent();
	}

	public static void askForReviewWillOpenMarket ()
	{
		EtceteraAndroid.reviewTitle = null;
		if (askForReviewWillOpenMarketEvent != null) askForReviewWillOpenMarketEvent();
	}
}
