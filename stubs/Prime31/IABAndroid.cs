// Stand-in for Prime31's IABAndroid (Google Play billing): no billing service here, so purchases are cancelled and restores fail.
using UnityEngine;

public static class IABAndroid
{
	public static void init(string publicKey)
	{
		Player.UnitySendMessage("IABAndroidManager", "billingSupported", "false");
	}

	public static void purchaseProduct(string productId)
	{
		Player.UnitySendMessage("IABAndroidManager", "purchaseCancelled", productId);
	}

	public static void restoreTransactions()
	{
		Player.UnitySendMessage("IABAndroidManager", "transactionRestoreFailed", "no billing service on this machine");
	}
}
