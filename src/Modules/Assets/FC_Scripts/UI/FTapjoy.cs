/*
 * Connects to Tapjoy and turns the player's Tapjoy points into game tokens. Init creates a
 * persistent object and gives its name to the plugin as the callback handler, then requests a
 * connection for Android or iOS. RefreshPoints, which also runs on resume, asks for the balance.
 * TapPointsLoaded then spends the whole balance and records it in mLastAmountSpent, and
 * TapPointsSpent credits that amount as tokens and saves. The static flags keep more than one
 * balance request or spend from being outstanding at a time.
 */
using UnityEngine;

public class FTapjoy : MonoBehaviour
{
	public static bool IsReady { get; set; }
	public static bool WaitingForGetTapPoints { get; set; }
	protected static int mLastAmountSpent = 0;
	
	public static void Init()
	{
		if (Application.isPlaying)
		{
			GameObject tapjoy = new GameObject("zTapjoy");
			GameObject.DontDestroyOnLoad(tapjoy);
			tapjoy.AddComponent<FTapjoy>();
			FTapjoy.IsReady = false;
			
			// The plugin is given this object's name as the target for its messages.
			TapjoyPlugin.SetCallbackHandler(tapjoy.name);
			
			if (Application.platform == RuntimePlatform.Android)
			{
				TapjoyPlugin.RequestTapjoyConnect("YOUR_TAPJOY_ANDROID_APP_ID", "YOUR_TAPJOY_ANDROID_SECRET_KEY");
			}
			else if (Application.platform == RuntimePlatform.IPhonePlayer)
			{
                TapjoyPlugin.RequestTapjoyConnect("YOUR_TAPJOY_IOS_APP_ID", "YOUR_TAPJOY_IOS_SECRET_KEY");
			}
		}
	}
	
	public void OnApplicationPause(bool pause)
	{
		if (!pause)
		{
			RefreshPoints();
		}
	}
	
	public static void RefreshPoints()
	{
		if (FTapjoy.WaitingForGetTapPoints)
		{
			return;
		}
		
		// The flag is set before the request and cleared only by TapPointsLoaded or
		// TapPointsLoadedError. Until one of them arrives, later refreshes return at once.
		FTapjoy.WaitingForGetTapPoints = true;
		TapjoyPlugin.GetTapPoints();
	}

	public static void ShowOffers()
	{
		FApp.TrackScreenView("TapjoyOffers");
		TapjoyPlugin.ShowOffers();
	}

	#region Message from Java code
    public void TapjoyConnectSuccess(string message)
    {
		FTapjoy.IsReady = false;
    }
    
    public void TapjoyConnectFail(string message)
    {
		FTapjoy.IsReady = false;
    }
    
    public void TapPointsLoaded(string message)
    {
		FTapjoy.IsReady = true;
		FTapjoy.WaitingForGetTapPoints = false;
		
		this.SpendTapPoints();
    }
	
	protected void SpendTapPoints()
	{
		// avoid calling every time...
		if (!FTapjoy.IsReady)
		{
			return;
		}
			
		// avoid multiple spends...
		if (FTapjoy.mLastAmountSpent > 0)
		{
			return;
		}
		
		int tapPoints = TapjoyPlugin.QueryTapPoints();
		if (tapPoints <= 0)
		{
			return;
		}
		
		// For example, a balance of 30 spends 30 and records 30. TapPointsSpent later adds those
		// 30 tokens and resets the record to 0.
		TapjoyPlugin.SpendTapPoints(tapPoints);
		FTapjoy.mLastAmountSpent = tapPoints;
	}
    
    public void TapPointsLoadedError(string message)
    {
		FTapjoy.WaitingForGetTapPoints = false;
    }
    
    public void TapPointsSpent(string message)
    {
		int amount = 0;
		// The credited amount is the recorded spend request and is not read from the message.
		amount = FTapjoy.mLastAmountSpent;
		
		if (amount > 0)
		{
			FApp.CurrentPlayerData.Tokens += amount;
			FApp.CurrentPlayerData.Save();
			
			if (FApp.HUD != null 
				&& FApp.HUD.BonusCardScreen != null
				&& FApp.HUD.BonusCardScreen.On)
			{
				FApp.HUD.BonusCardScreen.SyncTokens(false);
			}
		}
		
		FTapjoy.mLastAmountSpent = 0;
    }
    
    public void TapPointsSpendError(string message)
    {
		// Nothing is credited on error. The reset lets the next points load try the spend again.
		FTapjoy.mLastAmountSpent = 0;
    }
    
    public void TapPointsAwarded(string message)
    {
    }
    
    public void TapPointsAwardError(string message)
    {
    }
    
    public void CurrencyEarned(string message)
    {
    }
    
    public void FullScreenAdLoaded(string message)
    {
    }
    
    public void FullScreenAdError(string message)
    {
    }
    
    public void DailyRewardAdLoaded(string message)
    {
    }
    
    public void DailyRewardAdError(string message)
    {
    }
    
    public void DisplayAdLoaded(string message)
    {
    }
    
    public void DisplayAdError(string message)
    {
    }
    
    public void VideoAdStart(string message)
    {
    }
    
    public void VideoAdError(string message)
    {
    }
    
    public void VideoAdComplete(string message)
    {
    }
    #endregion
}
