// C# wrapper around the Android code to look at the actual version code in the APK
// Since different distribution systems may change the version code across devices...
using UnityEngine;

public class FVersionInfo
{	
	protected static string mVersionString;

	protected static int mBuildNumber = -1;
	/// <summary>
	/// This is -1 until SetBuildNumber parses a value.
	/// </summary>
	public static int BuildNumber
	{
		get { return mBuildNumber; }
	}
	
	protected static int mCoreBuildNumber = -1;
	public static int CoreBuildNumber
	{
		get { return mCoreBuildNumber; }
	}
	
    public static void Init() {
		AndroidJavaClass cls = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject activity = cls.GetStatic<AndroidJavaObject>("currentActivity");
		// call the init
		activity.Call("UpdateVersion");
		activity.Dispose();
		cls.Dispose();
	}
	
	// get the version string to fetch
	public static string GetVersionString()
	{
		if (mVersionString == null)
		{
			CacheVersionString();
		}
		
		// if null, return placeholder
		if (mVersionString == null)
		{
			return "(unknown)";
		}
		
		return mVersionString;
	}
	
	public static void SetVersionString(string versionStr)
	{
		mVersionString = versionStr;
	}
	
	public static void SetBuildNumber(string buildNumberStr)
	{
		Debug.Log("version info SetBuildNumber: " + buildNumberStr);
		if(int.TryParse(buildNumberStr, out mBuildNumber)) {
			// core is approximately the version
			mCoreBuildNumber = mBuildNumber % 1000000;
		} else {
			// A failed TryParse writes 0 to mBuildNumber, so -1 is restored explicitly.
			mBuildNumber = -1;
			mCoreBuildNumber = -1;
		}
	}
	
	protected static void CacheVersionString()
	{
		// nothing to do here because mVersionString is updated via Unity message
		return;
	}
}
