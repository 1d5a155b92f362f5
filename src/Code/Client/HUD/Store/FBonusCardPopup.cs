/*
 * Shows a modal popup for one bonus-card upgrade or one purchase pack, filling its name, details,
 * price and a buy button. Each TurnOn overload checks its widgets, fades the dialog in and records
 * what the buy button will purchase. ButtonBuy passes that choice to BonusScreen and closes the
 * popup only when the purchase call returns true. TurnOff starts the fade-out and passes
 * DialogFadeOutFinish by name to the dialog, and that method clears the stored choices and
 * deactivates the object.
 */
using UnityEngine;

public class FBonusCardPopup : MonoBehaviour
{
	#region Editor Members
	public FPanel Dialog;
	public FBonusCardScreen BonusScreen;
	public UILabel Name;
	public UILabel Text;
	public UILabel CurrencyCost;
	public UILabel CenteredCurrencyCost;
	public UISprite CurrencyIcon;
	public GameObject BuyButton;
	public UILabel UpgradeText;
	public UILabel LockedText;
	public FUIScreenFade ScreenFade;
	public GameObject Spinner;
	public FBonusGridItem Card;
	#endregion
	
	#region Public
	/// <summary>
	/// Uses activeInHierarchy, so this is false while any parent is inactive, even if this object
	/// itself is active.
	/// </summary>
	public bool Open
	{
		get
		{
			return (gameObject.activeInHierarchy);
		}
	}
	
	public FIAPPack IAPPack
	{
		get
		{
			return (mIAPPack);
		}
	}
	#endregion
	
	#region Private
	#region Unity
	protected void Start()
	{
		mUpgrade = null;
		mUpgradeToBuy = null;
		mIAPPack = null;
	}
	
	/// <summary>
	/// Update only runs while the popup is active, so Escape only closes a popup that is shown,
	/// with the same sound as the cancel button.
	/// </summary>
	protected void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape) == true)
		{
			ButtonCancel();
		}
	}
	#endregion
	
	#region Buttons
	public void ButtonCancel()
	{
		FApp.SoundManager.PlaySoundSet("BonusScreenPopupTurnOff");
		
		TurnOff();
	}
	
	/// <summary>
	/// An upgrade choice is checked before a pack. A failed purchase leaves the popup open.
	/// </summary>
	public void ButtonBuy()
	{
		if (BonusScreen == null)
		{
			return;
		}
		
		if (mUpgradeToBuy != null)
		{
			if (BonusScreen.BuyUpgrade(mUpgradeToBuy) == true)
			{
				TurnOff();
			}
		}
		else if (mIAPPack != null)
		{
			if (BonusScreen.BuyIAPPack(mIAPPack) == true)
			{
				TurnOff();
			}
		}
	}
	#endregion
	
	#region Public
	public void TurnOn(FUpgrade u)
	{
		// If any required widget is missing, nothing is shown and the stored upgrade is left
		// unchanged. Dialog and ScreenFade are optional.
		if ((Name == null) ||
			(Text == null) ||
			(Card == null) ||
			(BuyButton == null) ||
			(CurrencyIcon == null) ||
			(CurrencyCost == null) ||
			(UpgradeText == null) ||
			(LockedText == null) ||
			(CenteredCurrencyCost == null))
		{
			return;
		}
		
		if (u == null)
		{
			return;
		}
		
		if (Dialog != null)
		{
			Dialog.TurnOn();
		}

		if (ScreenFade != null)
		{
			ScreenFade.FadeIn();
		}
		
		mUpgrade = u;
		
		NGUITools.SetActive(gameObject, true);
		NGUITools.SetActive(BuyButton, true);
		
		string name = mUpgrade.VisibleName;
		if (mUpgrade.HasUpgradeLevels())
		{
			// The tier adds TierOffset to the current level. For example, level 1 with offset 1
			// gives 2, which labels Gold. Values outside 0 to 2 add no suffix.
			int upgradeLevel = mUpgrade.GetUpgradeLevel() + mUpgrade.TierOffset;
			switch(upgradeLevel)
			{
				case 0:	name += "\n(Copper Tier)";	break;
				case 1:	name += "\n(Silver Tier)";	break;
				case 2:	name += "\n(Gold Tier)";	break;
			}
		}
		Name.text = name;
		
		Text.text = mUpgrade.Details;
		
		Card.SyncBonus(mUpgrade, false);
		
		// Three cases: the card itself can be bought, its first child (the next step) can be
		// bought, or nothing can be bought and the buy button is hidden.
		if (mUpgrade.ReadyToPurchase() == true)
		{
			// Shows the player's discounted cost beside the icon and blanks the centered cost
			// label.
			CurrencyCost.text = FApp.CurrentPlayerData.GetDiscountedCost(mUpgrade, mUpgrade.Cost).ToString();
			if (mUpgrade.Currency == FPlayerData.Currency.Token)
			{
				CurrencyIcon.spriteName = "MonsterToken";
			}
			else
			{
				CurrencyIcon.spriteName = "CoinGold";
			}
			CurrencyIcon.alpha = 1.0f;
			CenteredCurrencyCost.text = string.Empty;
			
			UpgradeText.text = "Purchase this Bonus Card?";
			LockedText.text = string.Empty;
			
			mUpgradeToBuy = mUpgrade;
		}
		else if ((mUpgrade.Children.Count > 0) &&
				(mUpgrade.Children[0] != null) &&
				(mUpgrade.Children[0].ReadyToPurchase() == true))
		{
			CurrencyCost.text = FApp.CurrentPlayerData.GetDiscountedCost(mUpgrade.Children[0], mUpgrade.Children[0].Cost).ToString();
			if (mUpgrade.Children[0].Currency == FPlayerData.Currency.Token)
			{
				CurrencyIcon.spriteName = "MonsterToken";
			}
			else
			{
				CurrencyIcon.spriteName = "CoinGold";
			}
			CurrencyIcon.alpha = 1.0f;
			CenteredCurrencyCost.text = string.Empty;

			UpgradeText.text = mUpgrade.Children[0].UpgradeDetails;
			LockedText.text = string.Empty;
			
			mUpgradeToBuy = mUpgrade.Children[0];
		}
		else
		{
			// Clearing mUpgradeToBuy below makes ButtonBuy do nothing for this card.
			NGUITools.SetActive(BuyButton.gameObject, false);
			
			UpgradeText.text = string.Empty;
			if (mUpgrade.HideData == true)
			{
				LockedText.text = "This will be unlocked by completing more\nChapters in the Story.";
			}
			else
			{
				LockedText.text = string.Empty;
			}
			
			mUpgradeToBuy = null;
		}
		
		// The spinner is hidden on every open.
		TurnOffSpinner();
	}
	
	public void TurnOn(FIAPPack p)
	{
		if ((Name == null) ||
			(Text == null) ||
			(Card == null) ||
			(BuyButton == null) ||
			(CurrencyIcon == null) ||
			(CurrencyCost == null) ||
			(UpgradeText == null) ||
			(LockedText == null) ||
			(CenteredCurrencyCost == null))
		{
			return;
		}
		
		if (p == null)
		{
			return;
		}
		
		if (Dialog != null)
		{
			Dialog.TurnOn();
		}

		if (ScreenFade != null)
		{
			ScreenFade.FadeIn();
		}
		
		mIAPPack = p;
		
		NGUITools.SetActive(gameObject, true);
		NGUITools.SetActive(BuyButton, true);
		
		Name.text = mIAPPack.VisibleName;
		Text.text = mIAPPack.Details;
		
		Card.SyncIAPPack(mIAPPack, false);
		
		// A single-purchase pack the player already holds (count above 0) shows as bought, with
		// the buy button hidden.
		bool interesting = true;
		if ((mIAPPack.SinglePurchase == true) &&
			(FApp.CurrentPlayerData.GetInventoryCount(mIAPPack.Item) > 0))
		{
			interesting = false;
		}
		
		if (interesting == true)
		{
			if (mIAPPack.Currency == FPlayerData.Currency.Token)
			{
				CurrencyIcon.alpha = 1.0f;
				CurrencyIcon.spriteName = "MonsterToken";
				CurrencyCost.text = mIAPPack.Cost.ToString();
				CenteredCurrencyCost.text = string.Empty;
			}
			else if (mIAPPack.Currency == FPlayerData.Currency.Coin)
			{
				CurrencyIcon.alpha = 1.0f;
				CurrencyIcon.spriteName = "CoinGold";
				CurrencyCost.text = mIAPPack.Cost.ToString();
				CenteredCurrencyCost.text = string.Empty;
			}
			else if (mIAPPack.Currency == FPlayerData.Currency.Money)
			{
				// Real-money packs hide the icon with alpha 0 and show the external price string
				// in the centered label.
				CurrencyIcon.alpha = 0.0f;
				CurrencyCost.text = string.Empty;
				CenteredCurrencyCost.text = mIAPPack.ExternalCostString;
			}
			
			UpgradeText.text = mIAPPack.BuyDetails;
			if (mIAPPack.ShowInventory == true)
			{
				// Appends the held count, for example "  You have 3.".
				int inventory = FApp.CurrentPlayerData.GetInventoryCount(mIAPPack.Item);
				UpgradeText.text += "  You have " + inventory + ".";
			}
			LockedText.text = string.Empty;
		}
		else
		{
			UpgradeText.text = string.Empty;
			LockedText.text = "You've already purchased this!";
			
			NGUITools.SetActive(BuyButton.gameObject, false);
		}
		
		TurnOffSpinner();
	}


	/// <summary>
	/// Deactivation is left to DialogFadeOutFinish. If Dialog is null, the object stays active
	/// after this call.
	/// </summary>
	public void TurnOff()
	{
		if (Dialog != null)
		{
			Dialog.TurnOff("DialogFadeOutFinish", gameObject);
		}

		if (ScreenFade != null)
		{
			ScreenFade.FadeOut();
		}
	}
	
	public void DialogFadeOutFinish()
	{
		// Clearing all three references stops a stale choice from being bought on the next open.
		mUpgrade = null;
		mUpgradeToBuy = null;
		mIAPPack = null;

		NGUITools.SetActive(gameObject, false);
	}
	
	public void TurnOnSpinner()
	{
		if (Spinner != null)
		{
			NGUITools.SetActive(Spinner, true);
		}
	}
	
	public void TurnOffSpinner()
	{
		if (Spinner != null)
		{
			NGUITools.SetActive(Spinner, false);
		}
	}
	#endregion
	
	/// <summary>
	/// mUpgrade is the displayed card. mUpgradeToBuy is the card itself, its first child, or null
	/// when nothing can be bought.
	/// </summary>
	protected FUpgrade mUpgrade;
	protected FUpgrade mUpgradeToBuy;
	
	protected FIAPPack mIAPPack;
	#endregion
}
