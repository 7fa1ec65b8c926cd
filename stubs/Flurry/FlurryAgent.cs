// Stand-in for the Flurry analytics service: each event is written to the log.
using System.Collections.Generic;
using UnityEngine;

public static class FlurryAgent
{
	public static void logEvent (string eventName)
	{
		Debug.Log("Flurry: " + eventName);
	}

	public static void logEvent (string eventName, IDictionary<string, string> parameters)
	{
		List<string> pairs = new List<string>();
		foreach (KeyValuePair<string, string> p in parameters) pairs.Add(p.Key + "=" + p.Value);
		Debug.Log("Flurry: " + eventName + " {" + string.Join(", ", pairs) + "}");
	}
}
