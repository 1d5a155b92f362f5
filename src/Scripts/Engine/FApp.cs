/*
 * Keeps one lazily created FApp that owns the world, camera, object manager, player data, random
 * source and log file, and exposes these and a set of data managers through static properties.
 * Startup has two stages. Init runs on first access to Instance: it starts native and platform
 * plugins, picks a quality level from screen width, parses the configs, opens the log and creates
 * the player data. Init2, or NonCoroutineInit2 without frame yields, then loads the XML-backed
 * managers, starts services, loads the player data and sets up a persistent audio listener. The
 * static mNeedsInit2 flag makes the second stage run once, and DidBecomeActive does nothing until
 * it has started.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;
using UnityEngine;
using PreviewLabs;

public class FApp
{
	/// <summary>
	/// Native entry point; Init passes it Application.dataPath before any other plugin is
	/// initialized.
	/// </summary>
	[DllImport("native")]
	protected static extern void MonoInterface_Init(string dataPath);

	public enum ResolutionModes
	{
		SD,
		HD,
		HD2
	}

	public const string IntroMovie = "http://media.example/intro_39797989.m3u8";

	/// <summary>
	/// Created only by Init; every static property that goes through Instance triggers Init on
	/// first use.
	/// </summary>
	protected static FApp mInstance = null;
	protected FWorld mWorld = null;
	protected FCamera mCamera = null;
	protected FObjectManager mObjectManager = null;
	protected FPlayerData mCurrentPlayerData = null;
	protected int mNextLevelSeed = -1;
	protected FRandom mRandom = new FRandom();
	/// <summary>
	/// Null until OpenLog runs; WriteLog and LogFileName treat null as logging being off.
	/// </summary>
	protected StreamWriter mLogFile = null;
	/// <summary>
	/// Static and cleared at the very start of either second-stage method, so a repeated call
	/// returns at once even while the coroutine version is still spread over frames.
	/// </summary>
	protected static bool mNeedsInit2 = true;
	protected static string mUserConfigFilename = null;

	public FApp()
	{
	}

	/// <summary>
	/// Init assigns mInstance before its other steps, so code that reads Instance during Init gets
	/// the same object instead of starting Init again.
	/// </summary>
	public static FApp Instance
	{
		get
		{
			if (mInstance == null)
			{
				Init();
			}

			return mInstance;
		}
	}

	public static FWorld World
	{
		get
		{
			return Instance.mWorld;
		}
		set
		{
			Instance.mWorld = value;
		}
	}

	/// <summary>
	/// Returns null rather than throwing when no world has been set yet.
	/// </summary>
	public static FHero Hero
	{
		get
		{
			if (Instance == null || Instance.mWorld == null)
			{
				return null;
			}
			return Instance.mWorld.Hero;
		}
	}

	public static FCamera Camera
	{
		get
		{
			return Instance.mCamera;
		}
		set
		{
			Instance.mCamera = value;
		}
	}

	public static FObjectManager ObjectManager
	{
		get
		{
			return Instance.mObjectManager;
		}
		set
		{
			Instance.mObjectManager = value;
		}
	}

	public static FPlayerData CurrentPlayerData
	{
		get
		{
			return Instance.mCurrentPlayerData;
		}
		set
		{
			Instance.mCurrentPlayerData = value;
		}
	}

	/// <summary>
	/// This and the other manager properties stay null until Init2 or NonCoroutineInit2 loads them
	/// from their XML files.
	/// </summary>
	public static FLootTableManager LootTableManager
	{
		get;
		set;
	}

	public static FFloorDescriptionManager FloorDescriptionManager
	{
		get;
		set;
	}

	public static FUpgradeManager UpgradeManager
	{
		get;
		set;
	}

	public static FBuffManager BuffManager
	{
		get;
		set;
	}

	public static FHeroManager HeroManager
	{
		get;
		set;
	}

	public static FStatManager StatManager
	{
		get;
		set;
	}

	public static FQuestManager QuestManager
	{
		get;
		set;
	}

	public static FIAPManager IAPManager
	{
		get;
		set;
	}

	public static FBoostManager BoostManager
	{
		get;
		set;
	}

	public static FSoundManager SoundManager
	{
		get;
		set;
	}

	public static FTextNuggetManager TextNuggetManager
	{
		get;
		set;
	}

	/// <summary>
	/// Set true by Init and again by LoadLevel before each scene load.
	/// </summary>
	public static bool NeedsBootstrap
	{
		get;
		set;
	}

	public static AudioListener Listener
	{
		get;
		set;
	}

	public static FHUD HUD
	{
		get;
		set;
	}

	public static bool NeedClearData
	{
		get;
		set;
	}

	public static ResolutionModes ResolutionMode
	{
		get;
		set;
	}

	/// <summary>
	/// Built from persistentDataPath on first read and cached for later calls.
	/// </summary>
	public static string UserConfigFilename
	{
		get
		{
			if (mUserConfigFilename == null)
			{
				mUserConfigFilename = Application.persistentDataPath + "/UserConfig.txt";
			}
			return mUserConfigFilename;
		}
	}

	public static int NextLevelSeed
	{
		get
		{
			return Instance.mNextLevelSeed;
		}
		set
		{
			Instance.mNextLevelSeed = value;
		}
	}

	/// <summary>
	/// Per-level generator owned by the world, as opposed to the app-wide Random below; null when
	/// there is no world.
	/// </summary>
	public static FRandom LevelRandom
	{
		get
		{
			if (Instance.mWorld == null)
			{
				return null;
			}
			return Instance.mWorld.LevelRandom;
		}
	}

	public static FRandom Random
	{
		get
		{
			return Instance.mRandom;
		}
		set
		{
			Instance.mRandom = value;
		}
	}

	/// <summary>
	/// Stays false until the second init stage has created FloorDescriptionManager.
	/// </summary>
	public static bool RoomsLoaded
	{
		get
		{
			if (Instance == null) return false;
			if (FloorDescriptionManager == null) return false;
			return FloorDescriptionManager.RoomsLoaded;
		}
	}

	/// <summary>
	/// Takes the path from the writer's underlying FileStream; reads mInstance directly, so unlike
	/// Instance it never triggers Init.
	/// </summary>
	public static string LogFileName
	{
		get
		{
			if (mInstance == null || mInstance.mLogFile == null)
			{
				return null;
			}
			FileStream fileStream = mInstance.mLogFile.BaseStream as FileStream;
			if (fileStream == null)
			{
				return null;
			}
			return fileStream.Name;
		}
	}

	public static void Init()
	{
		if (mInstance != null) return;

		mInstance = new FApp();

		// The FApp cannot rely on Unity's MonoBehaviors to perform initialization work
		// required on the C#-side of the world.

		float startTime = Time.realtimeSinceStartup;

		NeedsBootstrap = true;
		MonoInterface_Init(Application.dataPath);
		FGameCircle.Init();
		FPluginRelay.Init();
		FTapjoy.Init();
		FLeaderboardManager.Init();


		// Try to pick appropriate resolution settings.
		//
		// This isn't the best.  Its just initial code that should get
		// us moving again.
		int quality = 2;
		int width = Screen.width;
		int fps = 60;
		
		if (width > 1439)
		{
			quality = 2;
		}
		else
		{
			if (width > 480)
			{
				quality = 1;
			}
			else
			{
				quality = 0;
			}
		}

		Application.targetFrameRate = fps;

		FGibManager.MaxSpawnsPerFrame = 2;

		// This Log call runs before OpenLog, so with no world and no file yet the text reaches
		// only the Unity console and TestFlight.
		if (Application.isPlaying)
		{
			Log("Set quality level: " + quality, true, true);
			QualitySettings.SetQualityLevel(quality, true);
		}

		// Parse the main configuration file and the User Configuration file
		ParseConfigs();

		// Create our log file
		if (FConfig.LogFileOn)
		{
			// FileMode.Create truncates any earlier log, so each launch starts a fresh file.
			OpenLog("Freedom2.txt");

			Log("//===================================", false, false);
			Log("//  " + DateTime.Now, false, false);
			Log("//  Version: " + FVersionInfo.GetVersionString(), false, false);
			Log("//===================================", false, false);
		}
		
		FPhysicsLayers.Init();
		FBucketer.Init ("Buckets");

		// Only constructed here; its saved state is loaded later in the second init stage.
		mInstance.mCurrentPlayerData = new FPlayerData();
	}

	/// <summary>
	/// Coroutine form of the second stage: each yield return null lets a frame pass between groups
	/// of XML loads. It reads mInstance directly, so Init must already have run or the player data
	/// access throws.
	/// </summary>
	public static IEnumerator Init2()
	{
		if (!mNeedsInit2)
		{
			yield break;
		}

		mNeedsInit2 = false;

		FVersionInfo.Init();
		FDownloadManager.Init();

		System.Diagnostics.Stopwatch stopwatch = System.Diagnostics.Stopwatch.StartNew();

		HeroManager = FHeroManager.CreateFromXmlFile("Heroes");
		if(HeroManager != null){
			Debug.Log ("Loaded Heroes.XML with " + HeroManager.Heroes.Count + " Heroes.");
		}
		StatManager = FStatManager.CreateFromXmlFile("Stats");
		QuestManager = FQuestManager.CreateFromXmlFile("Quests");
		yield return null;
		LootTableManager = FLootTableManager.CreateFromXmlFile("Loot");
		FloorDescriptionManager = FFloorDescriptionManager.CreateFromXmlFile("Floors");
		yield return null;
		UpgradeManager = FUpgradeManager.CreateFromXmlFile("Upgrades");
		BuffManager = FBuffManager.CreateFromXmlFile("Buffs");
		yield return null;
		SoundManager = FSoundManager.CreateFromXmlFile("SoundSets");
		yield return null;
		IAPManager = FIAPManager.CreateFromXmlFile("IAPPacks");
		BoostManager = FBoostManager.CreateFromXmlFile("Boosts");
		TextNuggetManager = FTextNuggetManager.CreateFromXmlFile("TextNuggets");
		FTipManager.Init();
		yield return null;

		FAchievementManager.Init();
		FChartboost.Init();
		FStorekit.Init();
		FAdManager.Init();
		FFacebook.Init("YOUR_FACEBOOK_APP_ID");
		FTwitter.Init("YOUR_TWITTER_CONSUMER_KEY", "YOUR_TWITTER_CONSUMER_SECRET");

		mInstance.mCurrentPlayerData.Load();
		FNewsManager.Init();
		Debug.Log("PlayerPrefs is located at " + PreviewLabs.PlayerPrefs.GetFilename());
		Debug.Log(mInstance.mCurrentPlayerData.PlayerName + " has " + mInstance.mCurrentPlayerData.Coins + " Coins.");

		if (Application.isPlaying)
		{
			// Reuses a listener left from an earlier scene. The rename matters because Instantiate
			// adds a clone suffix that would otherwise stop the next Find from matching, and
			// DontDestroyOnLoad keeps it across level loads.
			GameObject audioListener = GameObject.Find(".AudioListener");
			if (audioListener == null)
			{
				audioListener = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Misc/AudioListener")) as GameObject;
			}
			if (audioListener != null)
			{
				audioListener.name = ".AudioListener";
				Listener = audioListener.GetComponent<AudioListener>();
				GameObject.DontDestroyOnLoad(audioListener);
			}
		}

		FGibManager.Init();

		Debug.Log ("Starting resolution: " + Screen.width + ", " + Screen.height + ".");

		FAdManager.PostAppInit();
		
		// mNeedsInit2 is already false here, so DidBecomeActive passes its guard and runs its full
		// body.
		DidBecomeActive();
		// Only the coroutine version notifies the plugin relay that startup is complete.
		FPluginRelay.Instance.AppInitComplete();
	}

	/// <summary>
	/// Same sequence run in one call with no frame yields; it also leaves out the Facebook and
	/// Twitter setup and the plugin relay notice.
	/// </summary>
	public static void NonCoroutineInit2(){
		if (!mNeedsInit2)
		{
			return;
		}
		
		mNeedsInit2 = false;
		
		FVersionInfo.Init();
		FDownloadManager.Init();
		
		HeroManager = FHeroManager.CreateFromXmlFile("Heroes");
		if(HeroManager != null){
			Debug.Log ("Loaded Heroes.XML with " + HeroManager.Heroes.Count + " Heroes.");
		}
		StatManager = FStatManager.CreateFromXmlFile("Stats");
		QuestManager = FQuestManager.CreateFromXmlFile("Quests");
		LootTableManager = FLootTableManager.CreateFromXmlFile("Loot");
		FloorDescriptionManager = FFloorDescriptionManager.CreateFromXmlFile("Floors");
		UpgradeManager = FUpgradeManager.CreateFromXmlFile("Upgrades");
		BuffManager = FBuffManager.CreateFromXmlFile("Buffs");
		SoundManager = FSoundManager.CreateFromXmlFile("SoundSets");
		IAPManager = FIAPManager.CreateFromXmlFile("IAPPacks");
		BoostManager = FBoostManager.CreateFromXmlFile("Boosts");
		TextNuggetManager = FTextNuggetManager.CreateFromXmlFile("TextNuggets");
		FTipManager.Init();
		
		FAchievementManager.Init();
		FChartboost.Init();
		FStorekit.Init();
		FAdManager.Init();
		
		mInstance.mCurrentPlayerData.Load();
		FNewsManager.Init();
		Debug.Log("PlayerPrefs is located at " + PreviewLabs.PlayerPrefs.GetFilename());
		Debug.Log(mInstance.mCurrentPlayerData.PlayerName + " has " + mInstance.mCurrentPlayerData.Coins + " Coins.");
		
		if (Application.isPlaying)
		{
			GameObject audioListener = GameObject.Find(".AudioListener");
			if (audioListener == null)
			{
				audioListener = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Misc/AudioListener")) as GameObject;
			}
			if (audioListener != null)
			{
				audioListener.name = ".AudioListener";
				Listener = audioListener.GetComponent<AudioListener>();
				GameObject.DontDestroyOnLoad(audioListener);
			}
		}
		
		FGibManager.Init();
		
		Debug.Log ("Starting resolution: " + Screen.width + ", " + Screen.height + ".");
		
		FAdManager.PostAppInit();
		
		DidBecomeActive();
	}

	/// <summary>
	/// Does nothing outside play mode. Closes any open log before opening the new one, and
	/// FileShare.Read lets ReadLog open the file while this writer holds it.
	/// </summary>
	public static void OpenLog(string name)
	{
		if (!Application.isPlaying) return;

		if (mInstance.mLogFile != null)
		{
			mInstance.mLogFile.Close();
		}

		string fullName = Application.persistentDataPath + "/" + name;
		FileStream logFileStream = new FileStream(fullName, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
		mInstance.mLogFile = new StreamWriter(logFileStream);

		Debug.Log("Logfile is located at: " + fullName);
	}

	public static void CloseLog()
	{
		if (mInstance.mLogFile != null)
		{
			mInstance.mLogFile.Close();
			mInstance.mLogFile = null;
		}
	}

	/// <summary>
	/// With a world, text goes through the world's Log; otherwise it goes straight to the file.
	/// TestFlight lines are prefixed with the world's update number when there is one, for example
	/// "UN 120: text".
	/// </summary>
	public static void Log(string text, bool unityLog = false, bool testFlightLog = false)
	{
		if (mInstance.mWorld != null)
		{
			mInstance.mWorld.Log(text);
		}
		else
		{
			WriteLog(text);
		}

		if (unityLog)
		{
			Debug.Log(text);
		}

		if (testFlightLog)
		{
			if (mInstance.mWorld != null)
			{
				FTestFlight.Log("UN " + mInstance.mWorld.UpdateNumber + ": " + text);
			}
			else
			{
				FTestFlight.Log(text);
			}
		}
	}

	/// <summary>
	/// Flushes after every line so ReadLog and other readers see each line at once.
	/// </summary>
	public static void WriteLog(string text)
	{
		if (mInstance.mLogFile != null)
		{
			mInstance.mLogFile.WriteLine(text);
			mInstance.mLogFile.Flush();
		}
	}

	/// <summary>
	/// Opens a separate read stream with FileShare.ReadWrite, which is needed because the writer
	/// still holds the file open.
	/// </summary>
	public static string ReadLog()
	{
		string logName = LogFileName;
		if (logName == null)
		{
			return null;
		}
		FileStream file = new FileStream(logName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
		StreamReader reader = new StreamReader(file);
		string text = reader.ReadToEnd();
		reader.Close();

		return text;
	}

	/// <summary>
	/// The base config is processed first and the user config second, so both pass through
	/// FConfig.ProcessString in that order.
	/// </summary>
	public static void ParseConfigs()
	{
		// Load and process the "base" game config.  It must exist.
		TextAsset baseConfig = (TextAsset)Resources.Load("GameConfig", typeof(TextAsset));
		if (baseConfig != null)
		{
			FConfig.ProcessString(baseConfig.text);
		}

		// Load and process the "user" config.  It's ok not to exist.
		Debug.Log("User config location: " + UserConfigFilename);
		if (File.Exists(UserConfigFilename))
		{
			StreamReader reader = new StreamReader(UserConfigFilename);
			FConfig.ProcessString(reader.ReadToEnd());
			reader.Close();
		}
	}

	/// <summary>
	/// Re-parses both files in the same base-then-user order.
	/// </summary>
	public static void ConfigSaved()
	{
		ParseConfigs();
	}
	
	/// <summary>
	/// Shows the load screen and clears pending taps before the scene load starts; HUD must already
	/// be set.
	/// </summary>
	public static void LoadLevel(string levelName)
	{
		HUD.AddScreen(HUD.LoadScreen, false, true);
		HUD.ClearTap();
		NeedsBootstrap = true;
		Application.LoadLevel(levelName);
	}
	
	/// <summary>
	/// Ignored until the second init stage has started. Shows the game screen's countdown only when
	/// a world is active and unpaused and the HUD has a game screen.
	/// </summary>
	public static void DidBecomeActive()
	{
		if (mNeedsInit2)
		{
			return;
		}

		Debug.Log("FApp:DidBecomeActive");
		
		FNewsManager.RequestNewsUpdate(false);
		FAdManager.DidBecomeActive();
		
		if (FApp.World != null && FApp.World.Active && !FApp.World.Paused && FApp.HUD != null && FApp.HUD.GameScreen != null)
		{
			FApp.HUD.GameScreen.ShowCountdownCountdown(-1f, null, string.Empty);
		}
	}

	public static void WillResignActive()
	{
		Debug.Log("FApp:WillResignActive");
		FAdManager.WillResignActive();
	}
	
	public static void LogMemCounts()
	{
	}

	/// <summary>
	/// Calls a Java method on the current Unity Android activity through JNI and disposes both Java
	/// references before returning.
	/// </summary>
	public static bool IsInternetReachable()
	{
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
		bool reachable = jo.Call<bool>("IsInternetReachable");
		jo.Dispose();
		jc.Dispose();
		return reachable;
	}
	
	/// <summary>
	/// TestFlight and Flurry receive "TurnOn" plus the screen name, while Google Analytics receives
	/// the bare name.
	/// </summary>
	public static void TrackScreenView(string screenName)
	{
		FTestFlight.PassCheckpoint("TurnOn" + screenName);
		FFlurry.LogEvent("TurnOn" + screenName);
		FGoogleAnalytics.TrackView(screenName);
	}

	/// <summary>
	/// Google Analytics gets a fixed "uncategorized" category, an empty label and a value of -1.
	/// </summary>
	public static void TrackEvent(string eventName)
	{
		FFlurry.LogEvent(eventName);
		FGoogleAnalytics.TrackEvent("uncategorized", eventName, string.Empty, -1);
	}
	
	/// <summary>
	/// Shows the story on the quest screen instead of playing a movie: it turns the screen on in
	/// story mode if it is off, otherwise it asks the open screen to show the story.
	/// </summary>
	public static void PlayIntroMovie()
	{
		Debug.Log("Showing alternate intro.");

		if (HUD.QuestScreen.On == false)
		{
			HUD.TurnOnQuestScreenStoryMode();
		}
		else
		{
			HUD.QuestScreen.ShowStory();
		}
	}
}
