// Stand-in for Tapjoy's TapjoyPlugin: a local points account answering by messages to the callback object; no network, so no connect and no offers.
using UnityEngine;

public static class TapjoyPlugin
{
	static string sHandler;
	/// <summary>
	/// Starts at zero and lives only in memory; Tapjoy keeps points on its server.
	/// </summary>
	static int sPoints;

	public static void SetCallbackHandler(string handlerName)
	{
		sHandler = handlerName;
	}

	public static void RequestTapjoyConnect(string appID, string secretKey)
	{
		Player.UnitySendMessage(sHandler, "TapjoyConnectFail", "no network here");
	}

	public static void GetTapPoints()
	{
		Player.UnitySendMessage(sHandler, "TapPointsLoaded", sPoints.ToString());
	}

	public static int QueryTapPoints()
	{
		return sPoints;
	}

	public static void SpendTapPoints(int points)
	{
		if (points > sPoints)
		{
			Player.UnitySendMessage(sHandler, "TapPointsSpendError", "not enough points");
			return;
		}
		sPoints -= points;
		Player.UnitySendMessage(sHandler, "TapPointsSpent", sPoints.ToString());
	}

	public static void AwardTapPoints(int points)
	{
		sPoints += points;
		Player.UnitySendMessage(sHandler, "TapPointsAwarded", sPoints.ToString());
	}

	public static void ShowOffers()
	{
		Debug.Log("Tapjoy: offers cannot be shown here (no network)");
	}
}
