// Stand-in for Prime31's ChartBoostAndroidManager: the ad events (never raised here: nothing is ever shown).
using System;

public static class ChartBoostAndroidManager
{
	public static event Action<string> didFinishInterstitialEvent;
	public static event Action<string> didFinishMoreAppsEvent;
	public static event Action<string> didShowInterstitialEvent;
}
