using UnityEngine;

//class to wrap calls to the Java analytics methods
public class FGoogleAnalytics
{
	//create a reference to the Google Analytics dispatch method
	private static AndroidJavaClass mGAObject = new AndroidJavaClass("com.dordelin.monstercrew.MonsterCrewApplication");

	public static void TrackView(string screenName)
	{
		mGAObject.CallStatic("GATrackView", screenName);
	}

	public static void TrackEvent(string category, string action, string label, long val)
	{
		mGAObject.CallStatic("GATrackEvent", category, action, label, val);
	}
}
