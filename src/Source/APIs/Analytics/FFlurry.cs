/*
 * Sends analytics events to the Flurry calls in the Java plugin. Parameters go across as one
 * comma-joined string of alternating keys and values.
 */
using UnityEngine;

public class FFlurry
{
	public static void LogEvent(string eventName)
	{
		FPluginRelay.Java.CallStatic("FlurryLogEvent", eventName);
	}

	// keyValuePairs: key, value, key, value...
	public static void LogEvent(string eventName, string[] keyValuePairs)
	{
		FPluginRelay.Java.CallStatic("FlurryLogEventWithParameters", eventName, string.Join(",", keyValuePairs));
	}
}
