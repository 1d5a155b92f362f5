/// <summary>
/// Init asks the Java side, through FPluginRelay, to start GameCircle.
/// </summary>
public class FGameCircle
{
	public static void Init()
	{
		FPluginRelay.Java.CallStatic("GameCircleInit");
	}
}
