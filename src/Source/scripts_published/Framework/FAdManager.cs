/*
 * Decides when to ask for a rating and when to show an interstitial ad, using a session count,
 * accumulated game time and wall-clock seconds. These are kept in static fields and persisted to
 * PlayerPrefs. Init loads them and creates a persistent instance whose Update accumulates game
 * time and which receives the rating dialog's reply. The activation callbacks count sessions.
 * PossiblyShowAd tries the rating request first, otherwise the ad.
 */
using System;
using UnityEngine;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

public class FAdManager : MonoBehaviour
{
	/// <summary>
	/// Game times are seconds of play counted by Update. Calendar times are seconds compared with
	/// Now.
	/// </summary>
	public static float GameTimeBetweenRatingRequests = 1800f;
	public static float CalendarTimeBetweenRatingRequests = 259200f;
	public static float GameTimeToIgnoreSessionCount = 3600f;
	public static int NumSessionsBeforeRatingRequest = 5;
	public static float GameTimeBetweenAds = 240f;
	public static float CalendarTimeBetweenAds = 300f;
	public static float GameTimeBetweenEarlyAds = 600f;
	public static float CalendarTimeBetweenEarlyAds = 900f;
	public static float TimeSinceAppStartedBeforeAd = 120f;
	public static float TimeSinceMultitaskToBeNewSession = 600f;
	public static float ChartboostMoreGamesWeight = 1f;

	protected static FAdManager mInstance;
	protected static int mSessions;
	protected static bool mRated;
	protected static float mGameTime;
	protected static float mLastAdGameTime;
	protected static float mLastRatingGameTime;
	protected static int mLastAdTime;
	protected static int mLastRatingTime;
	protected static float mLastSampleTime;
	/// <summary>
	/// -1 while the app is active; otherwise, the realtimeSinceStartup at which the app went away.
	/// </summary>
	protected static float mResignTime = -1f;

	protected static int Now
	{
		// Whole seconds since the Unix epoch in UTC, so intervals hold across restarts.
		get { return (int)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds; }
	}

	protected static bool Regular
	{
		// With the defaults, a player is regular after 5 sessions or 3600 s of play. Until then,
		// ads use the longer early intervals and no rating is requested.
		get { return mSessions >= NumSessionsBeforeRatingRequest || mGameTime >= GameTimeToIgnoreSessionCount; }
	}

	public static void Init()
	{
		mSessions = PlayerPrefs.GetInt("AdSessions", 0);
		mRated = PlayerPrefs.GetInt("AdRated", 0) == 1;
		mGameTime = PlayerPrefs.GetFloat("AdGameTime", 0f);
		mLastAdGameTime = PlayerPrefs.GetFloat("AdLastAdGameTime", 0f);
		mLastRatingGameTime = PlayerPrefs.GetFloat("AdLastRatingGameTime", 0f);
		mLastAdTime = PlayerPrefs.GetInt("AdLastAdTime", 0);
		mLastRatingTime = PlayerPrefs.GetInt("AdLastRatingTime", 0);

		GameObject manager = new GameObject("FAdManager");
		DontDestroyOnLoad(manager);
		mInstance = manager.AddComponent<FAdManager>();
	}

	// the app's start is a session
	public static void PostAppInit()
	{
		mSessions++;
		Save();
	}

	public static void DidBecomeActive()
	{
		// A return after more than 600 s away counts as a new session; shorter absences don't.
		if (mResignTime >= 0f && Time.realtimeSinceStartup - mResignTime > TimeSinceMultitaskToBeNewSession)
		{
			mSessions++;
			Save();
		}
		mResignTime = -1f;
		// Resets the sample so the time spent away isn't added to game time by the next Update.
		mLastSampleTime = Time.realtimeSinceStartup;
	}

	public static void WillResignActive()
	{
		mResignTime = Time.realtimeSinceStartup;
		Save();
	}

	public static void PossiblyShowAd()
	{
		// Every condition must hold: not yet rated, regular, a HUD to show the dialog, and both
		// gaps since the last request. By default the gaps are 1800 s of play and 259200 s of wall
		// time.
		if (!mRated && Regular && FApp.HUD != null
			&& mGameTime - mLastRatingGameTime >= GameTimeBetweenRatingRequests
			&& Now - mLastRatingTime >= CalendarTimeBetweenRatingRequests)
		{
			// The request is recorded before the dialog opens, so declining also waits the full
			// intervals. Only Yes, through RateApp, sets rated.
			mLastRatingGameTime = mGameTime;
			mLastRatingTime = Now;
			Save();
			FApp.HUD.TurnOnYesNoPanel("Enjoying Monster Crew?", "Please take a moment to rate Monster Crew.\n\nWould you like to rate it now?", mInstance.gameObject, "RateApp");
			return;
		}

		bool early = !Regular;
		// AlwaysShowAds skips both the timing checks and the cache check and shows the ad straight
		// away.
		if (!FConfig.AlwaysShowAds)
		{
			// No ad in the first 120 s after launch, and none until both gaps pass. Early players
			// wait 600 s of play and 900 s of calendar time; regular players wait 240 s and 300 s.
			if (Time.realtimeSinceStartup < TimeSinceAppStartedBeforeAd
				|| mGameTime - mLastAdGameTime < (early ? GameTimeBetweenEarlyAds : GameTimeBetweenAds)
				|| Now - mLastAdTime < (early ? CalendarTimeBetweenEarlyAds : CalendarTimeBetweenAds))
			{
				return;
			}
			if (!FChartboost.HasCachedInterstitial())
			{
				// With nothing cached, this call only starts caching and leaves the timers
				// unchanged, so a later call can show the ad.
				FChartboost.CacheInterstitial();
				return;
			}
		}

		// The timers reset only when an ad is actually requested.
		mLastAdGameTime = mGameTime;
		mLastAdTime = Now;
		Save();
		FChartboost.ShowInterstitial();
	}

	// Chartboost's more-apps page, or by the remaining weight Tapjoy's offer wall of apps
	public static void ShowMoreGames()
	{
		if (FApp.Random.RangeFloat(0f, 1f) < ChartboostMoreGamesWeight)
		{
			FChartboost.ShowMoreApps();
		}
		else
		{
			FTapjoy.ShowOffers();
		}
	}

	protected static void Save()
	{
		PlayerPrefs.SetInt("AdSessions", mSessions);
		PlayerPrefs.SetInt("AdRated", mRated ? 1 : 0);
		PlayerPrefs.SetFloat("AdGameTime", mGameTime);
		PlayerPrefs.SetFloat("AdLastAdGameTime", mLastAdGameTime);
		PlayerPrefs.SetFloat("AdLastRatingGameTime", mLastRatingGameTime);
		PlayerPrefs.SetInt("AdLastAdTime", mLastAdTime);
		PlayerPrefs.SetInt("AdLastRatingTime", mLastRatingTime);
		// Flushed on every save, so the counters survive the app being killed while it is away.
		PlayerPrefs.Flush();
	}

	// game time: real time while a game is being played (not paused, app not away)
	protected void Update()
	{
		float now = Time.realtimeSinceStartup;
		// Game time grows only while the app is active and a world exists that is active and
		// unpaused. The sample time moves on regardless, so skipped spans are never added later.
		if (mResignTime < 0f && FApp.World != null && FApp.World.Active && !FApp.World.Paused)
		{
			mGameTime += now - mLastSampleTime;
		}
		mLastSampleTime = now;
	}

	// the rating request's Yes
	protected void RateApp()
	{
		mRated = true;
		Save();
		FPluginRelay.Java.CallStatic("OpenStorePage");
	}
}
