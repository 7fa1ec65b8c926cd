using System;

/// <summary>
/// The clock the timed features (daily bonus, review reminder, login days) read.
/// </summary>
public static class TimeManager
{
	public static DateTime GetCurrentDateTime()
	{
		return DateTime.Now;
	}

	/// <summary>
	/// Now plus the given seconds.
	/// </summary>
	public static DateTime GetTargetDateTime(int seconds)
	{
		return GetCurrentDateTime().AddSeconds(seconds);
	}

	/// <summary>
	/// Seconds left until the target; negative once it has passed.
	/// </summary>
	public static float GetRemainingTime(DateTime target)
	{
		return (float)(target - GetCurrentDateTime()).TotalSeconds;
	}
}
