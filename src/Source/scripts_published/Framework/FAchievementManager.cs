/// <summary>
/// Starts achievements and opens their UI through the Java plugin.
/// </summary>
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
