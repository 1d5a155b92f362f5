/*
 * Connects the game's IAP packs to store billing callbacks. Init creates a persistent
 * IABAndroidManager object, subscribes the Google Play handlers and then initializes billing.
 * Purchase records the requested store ID in mLastPurchaseRequestID and starts the purchase. The
 * Google Play and Amazon handlers lead into PurchaseComplete, which finds the pack through
 * FApp.IAPManager and applies it, or into PurchaseCanceled, which clears the bonus card screen's
 * spinner. Pricing callbacks write ExternalCostString and ExternalCostLoaded onto the packs, and
 * restore results save player data and are reported on the HUD.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FStorekit
{
    public static bool Available
    {
        get
        {
            return true;
        }
    }

    // Initialize event handlers and validate purchases / in-app-billing
    public static void Init()
    {
        // A second call would create another manager object and subscribe each handler again, so
        // every billing event would run its handler twice.
        GameObject googlePlayManagerGO = new GameObject("IABAndroidManager");

        // ensure it persists
        GameObject.DontDestroyOnLoad(googlePlayManagerGO);

        // create the IABAndroid manager
        googlePlayManagerGO.AddComponent<IABAndroidManager>();

        // listen to the billing events
        IABAndroidManager.purchaseSucceededEvent += GooglePlayPurchaseSucceededEvent;
        // Subscriptions come before IABAndroid.init so that any event raised once billing starts
        // already reaches these handlers.
        IABAndroidManager.billingSupportedEvent += GooglePlayBillingSupportedEvent;
        IABAndroidManager.transactionsRestoredEvent += GooglePayTransactionsRestoredEvent;
        IABAndroidManager.transactionRestoreFailedEvent += GooglePlayTransactionRestoreFailedEvent;
        IABAndroidManager.purchaseCancelledEvent += GooglePlayPurchaseCancelledEvent;
        IABAndroidManager.purchaseFailedEvent += GooglePlayPurchaseFailedEvent;

		// public key of the app from the Google Play Console
        IABAndroid.init("YOUR_GOOGLE_PLAY_PUBLIC_KEY");
    }

    /// <summary>
    /// Store ID passed to the most recent Purchase call, kept for AmazonPurchaseFailedEvent, whose
    /// callback carries only a reason and no SKU. Only one ID is held, so a second Purchase before
    /// the first resolves overwrites it.
    /// </summary>
    protected static string mLastPurchaseRequestID = null;


	#region Amazon Events

	public static void AmazonItemDataRequestFailedEvent()
    {
        Debug.Log("AmazonItemDataRequestFailed");
        // Marks every mapped pack with the text "Failed" and not loaded, so no real price is shown
        // for any of them.
        SetAllPricing("Failed", false);
    }


    public static void AmazonItemDataRequestFinishedEvent(List<string> unavailableSkus, List<AmazonItem> availableItems)
    {
        Debug.Log("AmazonItemDataRequestFinished");

        // Unavailable SKUs with no matching pack are skipped silently, while an available item
        // without a pack is logged as an error below.
        foreach (string sku in unavailableSkus)
        {
            FIAPPack pack = FApp.IAPManager.GetPackByStoreID(sku);
            if (pack == null)
            {
                continue;
            }
            pack.ExternalCostString = "Unavailable";
            pack.ExternalCostLoaded = false;
        }

        foreach (AmazonItem item in availableItems)
        {
            FIAPPack pack = FApp.IAPManager.GetPackByStoreID(item.sku);

            if (pack == null)
            {
                Debug.LogError("somehow did not find IAP for sku: " + item.sku);
                continue;
            }

            pack.ExternalCostString = item.price;
            pack.ExternalCostLoaded = true;
        }
    }

    public static void AmazonPurchaseFailedEvent(string reason)
    {
        Debug.Log("AmazonPurchaseFailedEvent reason: " + reason);

        // "Already Entitled" means this was a 'stale' transaction.
        if (string.Compare(reason, "Already Entitled", true) == 0)
        {
            // The match ignores case, so "already entitled" also counts, and the pack is found
            // through mLastPurchaseRequestID because the reason string names no SKU. Any other
            // reason is treated like a user cancel.
            PurchaseComplete(mLastPurchaseRequestID);
        }
        else
        {
            PurchaseCanceled(mLastPurchaseRequestID);
        }
    }

    public static void AmazonPurchaseSuccessfulEvent(AmazonReceipt receipt)
    {
        PurchaseComplete(receipt.sku);
    }

    public static void AmazonPurchaseUpdatesRequestFailedEvent()
    {
        Debug.Log("AmazonPurchaseUpdatesRequestFailedEvent");
    }

    public static void AmazonPurchaseUpdatesRequestSuccessfulEvent(List<string> revokedSKUs, List<AmazonReceipt> receipts)
    {
        Debug.Log("AmazonPurchaseUpdatesRequestSuccessfulEvent -- revoked (" + revokedSKUs.Count + "): " + revokedSKUs
            + ",  receipts(" + receipts.Count + "): " + receipts);

        // Revocation is handled before the receipts. If the fan-club SKU is both revoked and in
        // the receipts, the flag is cleared and then applied again by PurchaseComplete. A null
        // store ID skips the check.
        string tokenSKU = FApp.IAPManager.GetStoreIDForPack("FrankFanClub");
        if (tokenSKU != null && revokedSKUs.Contains(tokenSKU))
        {
            FApp.CurrentPlayerData.FrankFanClub = false;
        }

        foreach (AmazonReceipt receipt in receipts)
        {
            Debug.Log("AmazonPurchaseUpdatesRequestSuccessfulEvent -- restoring: " + receipt.sku);
            // Each receipt runs pack.Apply again through the same path as a fresh purchase.
            PurchaseComplete(receipt.sku);
        }
    }
	#endregion

	#region Google Play Events
    ///	<summary>
    ///	This event is fired when the purchase succeeds.
    ///	</summary>
    ///	<param name="productId">Product ID.</param>
    ///	<param name="developerPayload">Developer Payload.</param>
    public static void GooglePlayPurchaseSucceededEvent(string productId, string developerPayload)
    {
        PurchaseComplete(productId);
    }

    ///	<summary>
    ///	Is fired once billing has been initialized. The supported boolean
    ///	indicates if the features provided by this service are supported on the
    ///	device.
    ///	</summary>
    ///	<param name="supported">If set to <c>true</c> supported.</param>
    public static void GooglePlayBillingSupportedEvent(bool supported)
    {

        Debug.Log("Google Play IAB: " + (supported ? "supported" : "not supported"));

        // Supported billing fills every pack with the label "Purchase" and marks it loaded,
        // instead of a fetched price.
        if (supported)
        {
            SetAllPricing("Purchase", true);
        }
        else
        {
            SetAllPricing("Failed", false);
        }
    }

    /// <summary>
    /// Writes the same text and flag onto every pack in StoreIDMap, overwriting any price loaded
    /// earlier.
    /// </summary>
    public static void SetAllPricing(string name, bool loaded)
    {
        foreach (KeyValuePair<string, FIAPPack> pair in FApp.IAPManager.StoreIDMap)
        {
            pair.Value.ExternalCostString = name;
            pair.Value.ExternalCostLoaded = loaded;
        }
    }

    ///	<summary>
    ///	Is fired after the transactions have been restored.
    ///	</summary>
    public static void GooglePayTransactionsRestoredEvent()
    {
        RestorePurchasesComplete();
    }

    ///	<summary>
    ///	restore failed.
    ///	</summary>
    ///	<param name="error">Error.</param>
    public static void GooglePlayTransactionRestoreFailedEvent(string error)
    {
        RestorePurchasesFailed(error);
    }

    ///	<summary>
    ///	This event is fired when the purchase fails.
    ///	</summary>
    ///	<param name="storeID">Product Id.</param>
    ///	<param name="devPayload">Developer Payload.</param>
    public static void GooglePlayPurchaseFailedEvent(string storeID, string devPayload)
    {
        PurchaseCanceled(storeID);
    }

    ///	<summary>
    ///	When the user cancelled the purchase this event is fired.
    /// </summary>
    ///	<param name="storeID">Product Id.</param>
    ///	<param name="devPayload">Developer Payload.</param>
    public static void GooglePlayPurchaseCancelledEvent(string storeID, string devPayload)
    {
        PurchaseCanceled(storeID);
    }

    #endregion
	#region External Commands (Buy / Restore)

	public static void Purchase(string storeID)
    {
        // Recorded before the request goes out, so a failure callback that arrives before this
        // method returns still finds the ID.
        mLastPurchaseRequestID = storeID;

        IABAndroid.purchaseProduct(storeID);
    }

    public static void RestorePurchases()
    {
        IABAndroid.restoreTransactions();
    }

    public static bool IsNonConsumablePurchased(string storeID)
    {
        if (string.IsNullOrEmpty(storeID))
        {
            return false;
        }

        return false;
    }
	#endregion

	#region Store Messages

    public static void ProductsFetchFailed()
    {
        Debug.LogWarning("ProductsFetchFailed");
    }

    /// <summary>
    /// The two arrays are parallel, so idList[i] is priced by priceList[i]. For ids {a, b} with
    /// prices {"0.99"}, the lengths differ and no pack is changed at all.
    /// </summary>
    public static void ProductsFetched(string[] idList, string[] priceList)
    {
        if (idList.Length != priceList.Length)
        {
            Debug.LogError("Got invalid products list");
            return;
        }

        for (int i = 0; i < idList.Length; ++i)
        {
            string id = idList[i];
            FIAPPack productInfo = FApp.IAPManager.GetPackByStoreID(id);

            if (productInfo == null)
            {
                Debug.LogError("Could not find IAP pack for this apple ID:" + id);
                continue;
            }

            productInfo.ExternalCostString = priceList[i];
            productInfo.ExternalCostLoaded = true;
        }

        // Only an open bonus card screen is told to refresh its prices. Packs updated while it is
        // off just keep their new values.
        if (FApp.HUD != null && FApp.HUD.BonusCardScreen != null && FApp.HUD.BonusCardScreen.On)
        {
            FApp.HUD.BonusCardScreen.PricesFetched();
        }
    }

    /// <summary>
    /// Every success path ends here: a Google Play success, an Amazon success, an "Already
    /// Entitled" failure and each restored Amazon receipt. An unknown ID is logged and nothing is
    /// applied.
    /// </summary>
    public static void PurchaseComplete(string storeID)
    {
        Debug.Log("user purchase complete: " + storeID);

        FIAPPack pack = FApp.IAPManager.GetPackByStoreID(storeID);

        if (pack == null)
        {
            Debug.LogError("Could not find IAP pack for this store ID:" + storeID);
            return;
        }

        pack.Apply();
    }

    /// <summary>
    /// Failures and cancels both come here. Player data is left unchanged, and the only visible
    /// effect is clearing the pack's spinner with a message when the bonus card screen is on.
    /// </summary>
    public static void PurchaseCanceled(string storeID)
    {
        Debug.Log("user canceled purchase of: " + storeID);

        FIAPPack pack = FApp.IAPManager.GetPackByStoreID(storeID);
        if (pack == null)
        {
            Debug.LogError("Could not find IAP pack for this store ID:" + storeID);
            return;
        }

        if (FApp.HUD != null && FApp.HUD.BonusCardScreen != null && FApp.HUD.BonusCardScreen.On)
        {
            FApp.HUD.BonusCardScreen.ClearSpinnerForPack(pack, "Unable to complete your purchase at this time.");
        }
    }

    public static void RestorePurchasesComplete()
    {
        Debug.Log("purchases restored");
        FApp.CurrentPlayerData.Save();
        FApp.HUD.ShowRestorePurchasesResult(true);
    }

    public static void RestorePurchasesFailed(string errorString)
    {
        Debug.LogError("Failed to restore purchases: " + errorString);
        FApp.HUD.ShowRestorePurchasesResult(false);
    }
    #endregion
}
