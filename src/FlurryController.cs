using System.Collections.Generic;

/// <summary>
/// The game's analytics calls, handed on to Flurry.
/// </summary>
public static class FlurryController
{
	public static void LogEvent(string eventName)
	{
		FlurryAgent.logEvent(eventName);
	}

	/// <summary>
	/// An event with one parameter, e.g. ("Utility Usage", "Type", "Resurrect").
	/// </summary>
	public static void LogEvent(string eventName, string paramName, string paramValue)
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add(paramName, paramValue);
		FlurryAgent.logEvent(eventName, parameters);
	}
}
