/*
 * Shows one store grid cell for either an upgrade or an IAP pack. Each Sync method records which
 * one the cell holds and clears the other, builds the label strings, and hands them to the shared
 * Sync. A click forwards the held item's name to the bonus card screen, but only when the cell was
 * synced as a button.
 */
using UnityEngine;

public class FBonusGridItem : MonoBehaviour
{
	public UILabel Name;
	public UILabel Cost;
	public UILabel Count;
	public UISprite Icon;
	public UISprite CurrencyIcon;
	public GameObject Locked;

	protected FUpgrade mUpgrade;
	protected FIAPPack mIAPPack;
	protected bool mButton;

	public FUpgrade Upgrade
	{
		get { return mUpgrade; }
	}
	public FIAPPack IAPPack
	{
		get { return mIAPPack; }
	}

	public void SyncBonus(FUpgrade u, bool button)
	{
		mUpgrade = u;
		mIAPPack = null;
		mButton = button;

		bool ready = u.ReadyToPurchase();
		// Cost text stays empty until the upgrade can be bought, which also hides the currency
		// icon; the cell is locked when it can't be bought and none is owned.
		string cost = ready ? FApp.CurrentPlayerData.GetDiscountedCost(u, u.Cost).ToString() : string.Empty;
		Sync(u.VisibleName, u.Icon, u.Currency, cost, u.Count + "/" + u.Limit, !ready && u.Count <= 0);
	}

	public void SyncIAPPack(FIAPPack p, bool button)
	{
		mUpgrade = null;
		mIAPPack = p;
		mButton = button;

		int owned = FApp.CurrentPlayerData.GetInventoryCount(p.Item);
		string count = string.Empty;
		if (p.SinglePurchase && owned > 0)
		{
			count = "Owned";
		}
		else if (p.ShowInventory)
		{
			count = "x" + owned;
		}
		string cost = (p.Currency == FPlayerData.Currency.Money) ? p.ExternalCostString : p.Cost.ToString();
		// A Money pack shows the store's price text and stays locked until that price has loaded,
		// unless the pack is already owned.
		Sync(p.VisibleName, p.Icon, p.Currency, cost, count, !p.IsReady() && count != "Owned");
	}

	protected void Sync(string name, string icon, FPlayerData.Currency currency, string cost, string count, bool locked)
	{
		Name.text = name;
		Icon.spriteName = icon;
		Cost.text = cost;
		Count.text = count;
		CurrencyIcon.spriteName = (currency == FPlayerData.Currency.Token) ? "MonsterToken" : "CoinGold";
		NGUITools.SetActive(CurrencyIcon.gameObject, currency != FPlayerData.Currency.Money && !string.IsNullOrEmpty(cost));
		NGUITools.SetActive(Locked, locked);
	}

	void OnClick()
	{
		if (!mButton)
		{
			return;
		}
		if (mUpgrade != null)
		{
			FApp.HUD.BonusCardScreen.ButtonBonus(mUpgrade.Name);
		}
		else if (mIAPPack != null)
		{
			FApp.HUD.BonusCardScreen.ButtonIAPPack(mIAPPack.Name);
		}
	}
}
