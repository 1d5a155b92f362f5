/*
 * Bridges the game and the Android Java application class. Init creates one relay object that is
 * kept across scene loads, and the methods in the region take messages from Java and pass each to
 * a static game manager. Java is the handle that C# code uses to call static methods of the Java
 * class.
 */
using UnityEngine;

public class FPluginRelay : MonoBehaviour
{
	public static readonly AndroidJavaClass Java = new AndroidJavaClass("com.dordelin.monstercrew.MonsterCrewApplication");

	protected static FPluginRelay mInstance = null;

	public static FPluginRelay Instance
	{
		get { return mInstance; }
	}

	public static void Init()
	{
		if (mInstance != null)
		{
			return;
		}

		GameObject relay = new GameObject("FPluginRelay");
		GameObject.DontDestroyOnLoad(relay);
		mInstance = relay.AddComponent<FPluginRelay>();
	}

	public void AppInitComplete()
	{
		Java.CallStatic("AppInitComplete");
		if (FApp.HUD != null)
		{
			FApp.HUD.AppInitComplete();
		}
	}

	#region Messages from Java code
	public void SetVersionString(string version)
	{
		FVersionInfo.SetVersionString(version);
	}

	public void SetBuildNumber(string buildNumber)
	{
		FVersionInfo.SetBuildNumber(buildNumber);
	}

	public void DidBecomeActive()
	{
		FApp.DidBecomeActive();
	}

	public void WillResignActive()
	{
		FApp.WillResignActive();
	}

	public void ScoresLoaded(string scores)
	{
		FLeaderboardManager.ScoresLoaded(scores);
	}
	#endregion
}
