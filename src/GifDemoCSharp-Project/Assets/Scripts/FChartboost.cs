using UnityEngine;

public class FChartboost
{
    public static bool Available
    {
        get
        {
#if !UNITY_EDITOR && UNITY_ANDROID
            return true;
#else
            return true;
#endif
        }
    }

	public static void Init()
	{
#if UNITY_EDITOR
#elif UNITY_ANDROID
		// Android
		ChartBoostAndroid.init("YOUR_CHARTBOOST_APP_ID", "YOUR_CHARTBOOST_APP_SIGNATURE");
		ChartBoostAndroidManager.didFinishInterstitialEvent += didFinishInterstitialEvent;
		ChartBoostAndroidManager.didFinishMoreAppsEvent += didFinishMoreAppsEvent;
		ChartBoostAndroidManager.didShowInterstitialEvent += didShowInterstitialEvent;
		CacheMoreApps();
		CacheInterstitial(null);
#else
#endif
	}
	
	public static void CacheInterstitial(string locationName = null)
	{
#if UNITY_EDITOR
#elif UNITY_ANDROID
		// Android
		ChartBoostAndroid.cacheInterstitial(locationName);
#else
		// iPhone
#endif
	}
	
	public static bool HasCachedInterstitial(string locationName = null)
	{
#if UNITY_EDITOR
		return true;
#elif UNITY_ANDROID
		// Android
		return ChartBoostAndroid.hasCachedInterstitial(locationName);
#else
		// iPhone
		return true;
#endif
	}
	
	public static void ShowInterstitial(string locationName = null)
	{
#if UNITY_EDITOR
#elif UNITY_ANDROID
		// Android
		ChartBoostAndroid.showInterstitial(locationName);
		FApp.TrackScreenView("ChartboostInterstitial");
#else
		// iPhone
#endif
	}
	
	public static void ShowMoreApps()
	{
#if UNITY_EDITOR
#elif UNITY_ANDROID
		// Android
		if (ChartBoostAndroid.hasCachedMoreApps() == false)
		{
			FApp.HUD.TurnOnOkPanel("More Games", "Unable to download More Games. Please try again later.");
			CacheMoreApps();
			return;
		}
		ChartBoostAndroid.showMoreApps();
		FApp.TrackScreenView("ChartboostMoreApps");
#else
		// iPhone
#endif
	}
	
	public static void CacheMoreApps()
	{
#if UNITY_EDITOR
#elif UNITY_ANDROID
		// Android
		ChartBoostAndroid.cacheMoreApps();
#else
		// iPhone
#endif
	}
	
	public static void SetOkToShowInterstitials(bool ok)
	{
	}
	
	
	
    // Android callbacks
	
	static void didShowInterstitialEvent(string param)
	{
		Debug.Log("didShowInterstitialEvent: " + param);
		
		if (FApp.HUD.GameScreen != null && FApp.HUD.GameScreen.ButtonBar != null && FApp.HUD.GameScreen.ButtonBar.On)
			FApp.HUD.GameScreen.ButtonBar.ButtonsActive = false;
	}
	
	/// called when the interstitial content is dismissed
	static void didFinishInterstitialEvent(string param)
	{
		Debug.Log("didFinishInterstitialEvent: " + param);
		CacheInterstitial(null);

		if (FApp.HUD.GameScreen != null && FApp.HUD.GameScreen.ButtonBar != null && FApp.HUD.GameScreen.ButtonBar.On)
			FApp.HUD.GameScreen.ButtonBar.ButtonsActive = true;
	}
	
	static void didFinishMoreAppsEvent(string param)
	{
		Debug.Log("didFinishMoreAppsEvent: " + param);
		CacheMoreApps();
	}
}
