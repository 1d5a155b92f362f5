/// <summary>
/// Forwards each Twitter action (set-up with consumer key and secret, login check, logout and tweet
/// dialog) as a static call on the Java class held by FPluginRelay.Java.
/// </summary>
public class FTwitter
{
	public static void Init(string consumerKey, string consumerSecret)
	{
		FPluginRelay.Java.CallStatic("TwitterInit", consumerKey, consumerSecret);
	}

	public static bool IsLoggedIn()
	{
		return FPluginRelay.Java.CallStatic<bool>("TwitterIsLoggedIn");
	}

	public static void Logout()
	{
		FPluginRelay.Java.CallStatic("TwitterLogout");
	}

	public static void ShowTweetDialog(string text)
	{
		FPluginRelay.Java.CallStatic("TwitterShowTweetDialog", text);
	}
}
