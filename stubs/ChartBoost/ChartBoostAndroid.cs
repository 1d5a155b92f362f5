// Stand-in for Prime31's ChartBoostAndroid: with no network nothing is ever cached, so nothing is shown.
using UnityEngine;

public static class ChartBoostAndroid
{
	public static void init(string appId, string appSignature)
	{
		Debug.Log("ChartBoost: started for app " + appId + ", no network here");
	}

	public static void cacheInterstitial(string location)
	{
		Debug.Log("ChartBoost: cannot cache interstitial '" + location + "', no network here");
	}

	public static bool hasCachedInterstitial(string location)
	{
		// Always false here, whereas the ChartBoost plugin reports whether an interstitial for the
		// location is actually cached.
		return false;
	}

	public static void showInterstitial(string location)
	{
		Debug.Log("ChartBoost: no interstitial '" + location + "' cached, nothing shown");
	}

	public static void cacheMoreApps()
	{
		Debug.Log("ChartBoost: cannot cache more apps, no network here");
	}

	public static bool hasCachedMoreApps()
	{
		return false;
	}

	public static void showMoreApps()
	{
		Debug.Log("ChartBoost: no more apps cached, nothing shown");
	}
}
