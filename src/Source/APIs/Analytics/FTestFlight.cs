/// <summary>
/// Passes log lines and checkpoint names to the TestFlight calls in the Java plugin.
/// </summary>
public class FTestFlight
{
	public static void Log(string text)
	{
		FPluginRelay.Java.CallStatic("TFLog", text);
	}

	public static void PassCheckpoint(string checkpoint)
	{
		FPluginRelay.Java.CallStatic("TFPassCheckpoint", checkpoint);
	}
}
