// Stand-in for Prime31's FacebookAndroid: the Facebook SDK; there is never a session here, so logins and dialogs fail.
using System.Collections.Generic;
using UnityEngine;

public static class FacebookAndroid
{
	public static void init()
	{
		GameObject manager = new GameObject("FacebookManager");
		Object.DontDestroyOnLoad(manager);
		manager.AddComponent<FacebookManager>();
	}

	/// <summary>
	/// Always reports loginFailed to FacebookManager; Prime31's plugin instead opens the Facebook
	/// login and reports its outcome later.
	/// </summary>
	public static void loginWithReadPermissions(string[] permissions)
	{
		Player.UnitySendMessage("FacebookManager", "loginFailed", "no Facebook app on this machine");
	}

	public static void logout()
	{
		Debug.Log("Facebook: logout, no session was open");
	}

	public static bool isSessionValid()
	{
		return false;
	}

	public static List<object> getSessionPermissions()
	{
		return new List<object>();
	}

	public static void reauthorizeWithPublishPermissions(string[] permissions, FacebookSessionDefaultAudience defaultAudience)
	{
		Player.UnitySendMessage("FacebookManager", "reauthorizationFailed", "no Facebook session");
	}

	public static void showDialog(string dialogType, Dictionary<string, string> options)
	{
		Player.UnitySendMessage("FacebookManager", "dialogFailed", "no Facebook session");
	}
}
