// Stand-in for Prime31's IABAndroidManager: raises the billing events for the Java side's messages.
using System;
using UnityEngine;

public class IABAndroidManager : MonoBehaviour
{
	public static event Action<bool> billingSupportedEvent;
	public static event Action<string, string> purchaseSucceededEvent;
	public static event Action<string, string> purchaseCancelledEvent;
	/// <summary>
	/// Prime31's manager raises these from billing messages; this stub has no method that raises
	/// purchaseFailedEvent or transactionsRestoredEvent.
	/// </summary>
	public static event Action<string, string> purchaseFailedEvent;
	public static event Action transactionsRestoredEvent;
	public static event Action<string> transactionRestoreFailedEvent;

	public void billingSupported(string supported)
	{
		if (billingSupportedEvent != null)
		{
			billingSupportedEvent(supported == "true");
		}
	}

	public void purchaseSucceeded(string productId)
	{
		if (purchaseSucceededEvent != null)
		{
			purchaseSucceededEvent(productId, "");
		}
	}

	public void purchaseCancelled(string productId)
	{
		if (purchaseCancelledEvent != null)
		{
			purchaseCancelledEvent(productId, "");
		}
	}

	public void transactionRestoreFailed(string error)
	{
		if (transactionRestoreFailedEvent != null)
		{
			transactionRestoreFailedEvent(error);
		}
	}
}
