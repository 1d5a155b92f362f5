// The game service's achievements (Amazon GameCircle / Google Play games on the Java side).
public class FAchievementManager
{
	public static void Init()
	{
		FPluginRelay.Java.CallStatic("AchievementsInit");
	}

	public static void ShowAchievementsUI()
	{
		FPluginRelay.Java.CallStatic("AchievementsShowUI");
	}
}
