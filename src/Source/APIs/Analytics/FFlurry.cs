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
		if (keyValuePairs.Length % 2 != 0)
		{
			Debug.LogError("Flurry event " + eventName + " has a key without a value");
			return;
		}
		FPluginRelay.Java.CallStatic("FlurryLogEventWithParameters", eventName, string.Join(",", keyValuePairs));
	}
}
