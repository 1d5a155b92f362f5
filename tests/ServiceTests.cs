/*
 * Tests that drive the running game through Game.Run command scripts and Host.Frames, then check
 * HUD text, player data and the text output that Game.Run returns. They cover store prices and
 * purchase callbacks, reward points, the news feed, sharing, analytics and version info, ad and
 * rating timing, session counting, the download cache and social score handling. Each test changes
 * shared static state (FConfig, player data, FFacebook, files under Game.DataPath) and restores it
 * in a finally block. The restore matters because every test in the "Game" collection runs against
 * the same game instance, and xUnit does not run them in parallel.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using Xunit;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

[Collection("Game")]
public class ServiceTests
{
	/// <summary>
	/// Store product ID handed to the fetched-prices callback; its price should then appear on the
	/// resource tab's grid.
	/// </summary>
	const string cTokens50 = "com.dordelin.monstercrew.tokens50";

	/// <summary>
	/// Goes back to the main menu, then opens the bonus screen on its resource tab; callers ignore
	/// the returned output.
	/// </summary>
	static string ResourceTab()
	{
		Game.ToMainMenu();
		return Game.Run("press MainMenu ButtonBonus", "press BonusCardScreen ButtonTabResource");
	}

	[Fact]
	public void RestorePurchasesShowsTheFailure()
	{
		Game.ToMainMenu();
		Game.Run("press MainMenu ButtonOptions", "press OptionScreen ButtonRestorePurchases");
		Assert.Equal("Unable to restore your purchases at this time.", FApp.HUD.RestorePurchasesPanel.ResultText.text);
	}

	[Fact]
	public void FetchedPricesShowOnTheCards()
	{
		ResourceTab();
		try
		{
			// IDs and prices are paired by index, so this product gets "$4.99".
			FStorekit.ProductsFetched(new[] { cTokens50 }, new[] { "$4.99" });
			Assert.Contains("Cost: $4.99", Game.Run("show BonusGrid"));
		}
		finally
		{
			// Puts every card's pricing back to "Purchase" so later tests don't see the fetched
			// price.
			FStorekit.SetAllPricing("Purchase", true);
		}
	}

	[Fact]
	public void TapjoyPointsBecomeTokens()
	{
		Game.ToMainMenu();
		int tokens = FApp.CurrentPlayerData.Tokens;
		try
		{
			// The points are turned into tokens when the bonus screen opens. For example, 10
			// tokens becomes 17, and the points balance reads 0 once spent.
			TapjoyPlugin.AwardTapPoints(7);
			Game.Run("press MainMenu ButtonBonus", "wait 2");
			Assert.Equal(tokens + 7, FApp.CurrentPlayerData.Tokens);
			Assert.Equal((tokens + 7).ToString(), FApp.HUD.BonusCardScreen.Tokens.text);
			Assert.Equal(0, TapjoyPlugin.QueryTapPoints());
		}
		finally
		{
			// Saving after the reset keeps the stored player data in step with the restored count.
			FApp.CurrentPlayerData.Tokens = tokens;
			FApp.CurrentPlayerData.Save();
		}
	}

	[Fact]
	public void NewsFeedCountsAndPopsUpUnreadItems()
	{
		Game.ToMainMenu();
		// Marks every item unread, then re-enters the main menu so the unread count and popup are
		// worked out again.
		FNewsManager.Items.ForEach(item => item.Read = false);
		Game.ToMainMenu();
		Assert.Equal("2", FApp.HUD.MainMenu.NewsNotifCount.text);
		Assert.StartsWith("NEW! Welcome to Monster Crew!\n", FApp.HUD.NewsPanel.Text.text);
		Game.Run("press NewsPanel ButtonClose");
		Assert.False(FApp.HUD.MainMenu.NewsNotif.activeSelf);
		Assert.Equal(0, FNewsManager.NewCount);
	}

	[Fact]
	public void BragGoesToTwitterAndFacebook()
	{
		Game.ToMainMenu();
		Game.Run("press MainMenu ButtonPlay", "wait 1");
		// Deals 99 damage each frame until the world stops, ending the run. The two extra frames
		// let the extra-life bar come up before its buttons are pressed.
		while (FApp.World.Active)
		{
			FApp.Hero.QueueDamage(99, null, "Hurt", "Stomp");
			Host.Frames(1);
		}
		Host.Frames(2);
		string said = Game.Run("press ExtraLifeBar BragToTwitterButton", "press ExtraLifeBar BragToFacebookButton");
		// The floor is formatted with two decimals, so 3.456 appears as "3.46".
		Assert.Contains("TwitterShowTweetDialog(I just reached Floor " + FApp.Hero.GetGranularFloor().ToString("F2") + " in Monster Crew!", said);
		Assert.Equal("Connecting with Facebook...", FApp.HUD.WaitPanel.Text.text);
		Assert.Equal("Failed!", FApp.HUD.WaitPanel.ResultText.text);
	}

	[Fact]
	public void AnalyticsAndVersionInfoReachTheirServices()
	{
		Game.ToMainMenu();
		try
		{
			// Sends the version and build through the plugin relay the same way native code would;
			// build "3001042" is expected to give core build number 1042.
			Player.UnitySendMessage("FPluginRelay", "SetVersionString", "1.4.2");
			Player.UnitySendMessage("FPluginRelay", "SetBuildNumber", "3001042");
			string said = Game.Run("press MainMenu ButtonOptions", "press OptionScreen ButtonAbout");
			// Each analytics call must appear in the output with the Java application class
			// prefix.
			foreach (string call in new[] { "TFPassCheckpoint(TurnOnOptionsScreen)", "FlurryLogEvent(TurnOnOptionsScreen)", "GATrackView(OptionsScreen)" })
			{
				Assert.Contains("[java] com.dordelin.monstercrew.MonsterCrewApplication." + call, said);
			}
			Assert.Equal("Monster Crew\nVersion 1.4.2", FApp.HUD.AboutPanel.Text.text);
			Assert.Equal(1042, FVersionInfo.CoreBuildNumber);
		}
		finally
		{
			// Clears the version values so later tests see the defaults.
			FVersionInfo.SetVersionString(null);
			FVersionInfo.SetBuildNumber(string.Empty);
		}
	}

	/// <summary>
	/// Runs one ad check and reports whether its output contains the given text.
	/// </summary>
	static bool Ad(string shows)
	{
		return Game.Run(FAdManager.PossiblyShowAd).Contains(shows);
	}

	[Fact]
	public void AdsAndRatingsFollowTheirTimes()
	{
		Game.ToMainMenu();
		Host.Frames(30);
		// This text is printed when the ad manager tries to show an ad, so the test reads it as
		// "an ad was due".
		const string cDue = "cannot cache interstitial";
		try
		{
			// Pushes rating requests far off so only the ad rules decide until they are lowered.
			FConfig.GameTimeBetweenRatingRequests = 1e9f;
			FConfig.NumSessionsBeforeRatingRequest = 0;
			FConfig.GameTimeBetweenAds = FConfig.CalendarTimeBetweenAds = 0;
			FConfig.TimeSinceAppStartedBeforeAd = 1e6f;
			Assert.False(Ad(cDue));
			FConfig.TimeSinceAppStartedBeforeAd = 0;
			Assert.True(Ad(cDue));
			// With AlwaysShowAds set, a different branch runs and prints "nothing shown" instead.
			FConfig.AlwaysShowAds = true;
			Assert.True(Ad("nothing shown"));
			FConfig.AlwaysShowAds = false;
			// An ad was just tried, so a one-hour calendar gap blocks the next one.
			FConfig.CalendarTimeBetweenAds = 3600;
			Assert.False(Ad(cDue));
			FConfig.CalendarTimeBetweenAds = 0;
			FConfig.GameTimeBetweenAds = 0.5f;
			Game.Run("wait 1");
			Assert.False(Ad(cDue));
			// Requiring 1000 sessions and huge game time keeps the player "early", so the zero
			// early-ad gaps apply and an ad is due again.
			FConfig.NumSessionsBeforeRatingRequest = 1000;
			FConfig.GameTimeToIgnoreSessionCount = 1e9f;
			FConfig.GameTimeBetweenEarlyAds = FConfig.CalendarTimeBetweenEarlyAds = 0;
			Assert.True(Ad(cDue));
			Game.Run("press MainMenu ButtonPlay", "wait 1");
			FConfig.NumSessionsBeforeRatingRequest = 0;
			Assert.True(Ad(cDue));
			// With the rating gaps at zero, a rating request replaces the ad. Pressing Ok opens
			// the store page, and ads then resume.
			FConfig.GameTimeBetweenRatingRequests = FConfig.CalendarTimeBetweenRatingRequests = 0;
			Assert.False(Ad(cDue));
			Assert.Equal("Enjoying Monster Crew?", FApp.HUD.OkPanel.Title.text);
			Assert.Contains("OpenStorePage()", Game.Run("press OkPanel ButtonOk"));
			Assert.True(Ad(cDue));
		}
		finally
		{
			// Reloads the config so every override above is undone.
			FApp.ParseConfigs();
		}
	}

	/// <summary>
	/// Sends the app to the background for the given seconds and back, then returns the stored ad
	/// session count.
	/// </summary>
	static int Away(string seconds)
	{
		Player.UnitySendMessage("FPluginRelay", "WillResignActive", string.Empty);
		Game.Run("wait " + seconds, "frames 1");
		Player.UnitySendMessage("FPluginRelay", "DidBecomeActive", string.Empty);
		Host.Frames(1);
		return PlayerPrefs.GetInt("AdSessions", 0);
	}

	[Fact]
	public void NewSessionOnlyAfterLongAbsence()
	{
		Game.ToMainMenu();
		try
		{
			// With a 1-second threshold, a 0.5 s absence leaves the count unchanged and a 2 s
			// absence adds one.
			FConfig.TimeSinceMultitaskToBeNewSession = 1;
			int sessions = Away("0.5");
			Assert.Equal(sessions, Away("0.5"));
			Assert.Equal(sessions + 1, Away("2"));
		}
		finally
		{
			FApp.ParseConfigs();
		}
	}

	/// <summary>
	/// Points the news feed at a URL and forces a refresh; three frames let the load finish.
	/// </summary>
	static void Feed(string url)
	{
		FConfig.NewsURL = url;
		FNewsManager.RequestNewsUpdate(true);
		Host.Frames(3);
	}

	[Fact]
	public void NewsReadStateIsKeptAcrossUpdates()
	{
		Game.ToMainMenu();
		string url = FConfig.NewsURL;
		string file = Path.Combine(Game.DataPath, "TestNews.xml");
		// Two items have IDs and T2 is a popup; the item without an ID is rejected with an error.
		File.WriteAllText(file, "<News><Item ID='T1' Title='One'>a</Item><Item ID='T2' Title='Two' Popup='true'>b</Item><Item Title='NoID'/></News>");
		try
		{
			Game.Run("press MainMenu ButtonOptions");
			Assert.Contains("Error: News item without an ID: NoID", Game.Run(() => Feed(file)));
			Assert.Equal(2, FNewsManager.NewCount);
			Assert.True(FNewsManager.NewPopup);
			// Items[1] is T2, the popup item. After reloading, its read state is kept, so the
			// count drops to 1 and no popup is pending.
			FNewsManager.Items[1].Read = true;
			Feed(file);
			Assert.Equal(1, FNewsManager.NewCount);
			Assert.False(FNewsManager.NewPopup);
			Game.Run("press OptionScreen ButtonBack", "frames 2");
			Assert.Equal("1", FApp.HUD.MainMenu.NewsNotifCount.text);
			Assert.False(FApp.HUD.NewsPanel.gameObject.activeSelf);
		}
		finally
		{
			// Restores the original feed so later tests read the normal news.
			Feed(url);
		}
	}

	/// <summary>
	/// Returns null if no success arrives within three frames. ttl and stale go straight to
	/// DownloadURL.
	/// </summary>
	static string Fetch(string url, float ttl, bool stale)
	{
		string got = null;
		FDownloadManager.DownloadURL(url, true, stale, ttl).Succeeded += e => got = Encoding.UTF8.GetString(e.Bytes);
		Host.Frames(3);
		return got;
	}

	[Fact]
	public void DownloadCacheServesWithinTtlAndRefetchesAfter()
	{
		string file = Path.Combine(Game.DataPath, "Download.txt");
		string url = new Uri(file).AbsoluteUri;
		File.WriteAllText(file, "one");
		Assert.Equal("one", Fetch(url, 3600, false));
		File.WriteAllText(file, "two");
		// Within the 3600 s ttl, the cached "one" is still served. Ttl 0 refetches "two". After
		// the file is deleted, ttl 0 fails unless stale is allowed, which returns the cached
		// "two".
		Assert.Equal("one", Fetch(url, 3600, false));
		Assert.Equal("two", Fetch(url, 0, false));
		File.Delete(file);
		Assert.Null(Fetch(url, 0, false));
		Assert.Equal("two", Fetch(url, 0, true));
	}

	/// <summary>
	/// Builds one score entry: the application id, a user with id and name "N"+id, and a score of
	/// any type.
	/// </summary>
	static Hashtable Score(string app, string id, object score)
	{
		return new Hashtable { { "application", new Hashtable { { "id", app } } }, { "user", new Hashtable { { "name", "N" + id }, { "id", id } } }, { "score", score } };
	}

	[Fact]
	public void FacebookScoresKeepThisAppsEntriesAndTheUsersOwn()
	{
		const string cApp = "YOUR_FACEBOOK_APP_ID";
		FFacebook.User.ID = "u1";
		try
		{
			// The entry from another app is dropped. Scores given as int, double and string all
			// come out as whole numbers. The user's own entry also sets User.Score to 120.
			FFacebook.ProcessScores(null, new Hashtable { { "data", new ArrayList { Score(cApp, "f1", 75), Score(cApp, "u1", 120.0), Score("other", "f2", 999), Score(cApp, "f3", "40") } } });
			Assert.Equal(new[] { "Nf1 75", "Nu1 120", "Nf3 40" }, FFacebook.FriendScores.Select(f => f.Name + " " + f.Score));
			Assert.Equal(120, FFacebook.User.Score);
			Assert.True(FFacebook.ScoreIsValid);
			// An error with no result leaves the earlier list as it was.
			FFacebook.ProcessScores("offline", null);
			Assert.Equal(3, FFacebook.FriendScores.Count);
		}
		finally
		{
			FFacebook.User.ID = null;
			FFacebook.User.Score = 0;
			FFacebook.FriendScores.Clear();
		}
	}

	// PostHighScore's handler of the scores it asked for, called as the SDK calls it when there is a session
	static bool PostsHighScore(int score, params Hashtable[] entries)
	{
		// Uses the only non-public nested type with a "score" field. It sets that field, then
		// invokes the type's PostHighScore handler with a null error and the entries. Returns true
		// if a POST to the scores endpoint was logged.
		Type handler = typeof(FFacebook).GetNestedTypes(BindingFlags.NonPublic).Single(t => t.GetField("score") != null);
		object closure = Activator.CreateInstance(handler);
		handler.GetField("score").SetValue(closure, score);
		MethodInfo answer = handler.GetMethods(BindingFlags.Instance | BindingFlags.NonPublic).Single(m => m.Name.Contains("PostHighScore"));
		return Game.Run(() => { answer.Invoke(closure, new object[] { null, new Hashtable { { "data", new ArrayList(entries) } } }); Host.Frames(1); }).Contains("POST https://graph.facebook.com/me/scores");
	}

	[Fact]
	public void FacebookHighScoreIsPostedOnlyAboveTheUsersOwn()
	{
		const string cApp = "YOUR_FACEBOOK_APP_ID";
		Game.ToMainMenu();
		FFacebook.User.ID = "u1";
		try
		{
			// 50 is posted when the user has no entry, 100 is not posted under the user's own 120,
			// and 150 is posted.
			Assert.True(PostsHighScore(50, Score(cApp, "f1", 75)));
			Assert.False(PostsHighScore(100, Score(cApp, "u1", 120)));
			Assert.True(PostsHighScore(150, Score(cApp, "u1", 120)));
		}
		finally
		{
			FFacebook.User.ID = null;
			FFacebook.User.Score = 0;
			FFacebook.FriendScores.Clear();
			Game.ToMainMenu();
		}
	}

	[Fact]
	public void StoreAnswersForAnUnknownStoreIDAreReported()
	{
		ResourceTab();
		int tokens = FApp.CurrentPlayerData.Tokens;
		// Store callbacks arrive by SendMessage to this object. An unknown ID must be reported
		// once per callback and leave tokens unchanged.
		GameObject iab = GameObject.Find("IABAndroidManager");
		string said = Game.Run(() =>
		{
			iab.SendMessage("purchaseSucceeded", "bad.id");
			iab.SendMessage("purchaseCancelled", "bad.id");
		});
		Assert.Equal(2, said.Split('\n').Count(e => e.Contains("Could not find IAP pack for this store ID:bad.id")));
		Assert.Equal(tokens, FApp.CurrentPlayerData.Tokens);
	}
}
