// Stand-in for Prime31's IABAndroid (Google Play billing): billing is supported, but nothing is paid here: every purchase is cancelled
// and every restore fails (only a test's own call raises a success).
using UnityEngine;

public static class IABAndroid
{
	public static void init(string publicKey)
	{
		Player.UnitySendMessage("IABAndroidManager", "billingSupported", "true");
	}

	public static void purchaseProduct(string productId)
	{
		// Always cancelled here; Prime31 starts a Google Play purchase.
		Player.UnitySendMessage("IABAndroidManager", "purchaseCancelled", productId);
	}

	public static void restoreTransactions()
	{
		Player.UnitySendMessage("IABAndroidManager", "transactionRestoreFailed", "nothing is paid on this machine");
	}
}
