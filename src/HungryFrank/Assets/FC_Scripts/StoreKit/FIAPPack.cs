/*
 * Describes one store pack read from XML: what it grants, its price in coins, tokens or real
 * money, and how the store grid shows it. A Money pack gets its price text from the store later
 * and is not ready until then. Apply grants the item to the current player, saves, and refreshes
 * the bonus card screen when it is showing.
 */
using System.Xml;
using UnityEngine;

public class FIAPPack
{
	public enum Categories
	{
		All,
		Resource,
		Item,
	}

	public enum Items
	{
		FrankFanClub,
		Coins,
		Tokens,
		ExtraLife,
	}

	protected string mName;
	protected string mVisibleName;
	protected string mDetails;
	protected string mBuyDetails;
	protected string mIcon;
	protected int mCost;
	protected FPlayerData.Currency mCurrency;
	protected Categories mCategory;
	protected Items mItem;
	protected int mAmount;
	protected bool mSinglePurchase;
	protected bool mShowInventory;
	protected string mStoreID;
	/// <summary>
	/// Empty until the store reports a price.
	/// </summary>
	protected string mExternalCostString = string.Empty;
	protected bool mExternalCostLoaded;

	public string Name
	{
		get
		{
			return mName;
		}
	}

	public string VisibleName
	{
		get
		{
			return mVisibleName;
		}
	}

	public string Details
	{
		get
		{
			return mDetails;
		}
	}

	public string BuyDetails
	{
		get
		{
			return mBuyDetails;
		}
	}

	public string Icon
	{
		get
		{
			return mIcon;
		}
	}

	public int Cost
	{
		get
		{
			return mCost;
		}
	}

	public FPlayerData.Currency Currency
	{
		get
		{
			return mCurrency;
		}
	}

	public Categories Category
	{
		get
		{
			return mCategory;
		}
	}

	public Items Item
	{
		get
		{
			return mItem;
		}
	}

	public bool SinglePurchase
	{
		get
		{
			return mSinglePurchase;
		}
	}

	public bool ShowInventory
	{
		get
		{
			return mShowInventory;
		}
	}

	public string StoreID
	{
		get
		{
			return mStoreID;
		}
	}

	// the store's price text
	public string ExternalCostString
	{
		get
		{
			return mExternalCostString;
		}
		set
		{
			mExternalCostString = value;
		}
	}

	public bool ExternalCostLoaded
	{
		get
		{
			return mExternalCostLoaded;
		}
		set
		{
			mExternalCostLoaded = value;
		}
	}

	public bool IsReady()
	{
		// Coin and token packs are always ready; a Money pack waits for its store price.
		return mCurrency != FPlayerData.Currency.Money || mExternalCostLoaded;
	}

	public bool CanBuyWithoutIAP()
	{
		// Money packs are never bought this way, whatever the player holds.
		return mCurrency != FPlayerData.Currency.Money && FApp.CurrentPlayerData.CanPayCost(mCurrency, mCost);
	}

	// Grants the pack's item to the player (it is paid for).
	public void Apply()
	{
		FPlayerData player = FApp.CurrentPlayerData;
		switch (mItem)
		{
			// The fan club is a flag, so Amount has no effect on it; the other items add Amount.
			case Items.FrankFanClub:	player.FrankFanClub = true;		break;
			case Items.Coins:			player.Coins += mAmount;		break;
			case Items.Tokens:			player.Tokens += mAmount;		break;
			case Items.ExtraLife:		player.ExtraLives += mAmount;	break;
		}
		player.Save();

		if (FApp.HUD != null && FApp.HUD.BonusCardScreen != null && FApp.HUD.BonusCardScreen.On)
		{
			FApp.HUD.BonusCardScreen.IAPPackPurchased(this);
		}
	}

	public bool LoadXml(XmlElement root)
	{
		mName = root.GetAttribute("Name");
		mVisibleName = root.GetAttribute("VisibleName");
		mDetails = root.GetAttribute("Details");
		mBuyDetails = root.GetAttribute("BuyDetails");
		mIcon = root.GetAttribute("Icon");
		mStoreID = root.GetAttribute("StoreID");
		FParse.TryInt(root.GetAttribute("Cost"), out mCost);
		// Amount defaults to 1; a missing SinglePurchase or ShowInventory fails to parse and
		// leaves false.
		if (!FParse.TryInt(root.GetAttribute("Amount"), out mAmount))
		{
			mAmount = 1;
		}
		bool.TryParse(root.GetAttribute("SinglePurchase"), out mSinglePurchase);
		bool.TryParse(root.GetAttribute("ShowInventory"), out mShowInventory);

		// Name, Currency, Category and Item are required; the other attributes may be empty.
		if (string.IsNullOrEmpty(mName) ||
			!FUtil.EnumTryParse(root.GetAttribute("Currency"), ref mCurrency) ||
			!FUtil.EnumTryParse(root.GetAttribute("Category"), ref mCategory) ||
			!FUtil.EnumTryParse(root.GetAttribute("Item"), ref mItem))
		{
			Debug.LogError("IAP pack '" + mName + "' needs a Name and a valid Currency, Category and Item.");
			return false;
		}
		return true;
	}
}
