// Signs in to the game service (Amazon GameCircle / Google Play games) on the Java side.
public class FGameCircle
{
	public static void Init()
	{
		FPluginRelay.Java.CallStatic("GameCircleInit");
	}
}
