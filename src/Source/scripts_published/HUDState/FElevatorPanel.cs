/*
 * Shows on a panel how many upgrades the current hero can afford and a list of newly gained cards.
 * The card list is cleared each time the panel turns on.
 */
using UnityEngine;

public class FElevatorPanel : FPanel
{
	public UILabel StoreNotifCount;
	public UILabel NewCards;

	public override void TurnOn()
	{
		base.TurnOn();

		NewCards.text = string.Empty;
		SyncStoreStuff();
	}

	public void SyncStoreStuff()
	{
		int count = FApp.UpgradeManager.GetNumberAffordableUpgrades(FApp.CurrentPlayerData.HeroDefinition.ID);
		// Counts above nine show as "9+", so a count of 12 displays "9+".
		StoreNotifCount.text = (count > 9) ? "9+" : count.ToString();
	}

	public void CheckForceShuffle()
	{
		if (FApp.UpgradeManager.Changed)
		{
			FApp.UpgradeManager.Changed = false;
			SyncStoreStuff();
		}
	}

	public void AddNewCard(string upgradeName)
	{
		FUpgrade u = FApp.UpgradeManager.GetUpgrade(upgradeName);
		if (u == null)
		{
			Debug.LogError("FElevatorPanel: no card " + upgradeName);
			return;
		}
		NewCards.text += (NewCards.text.Length > 0 ? "\n" : string.Empty) + u.VisibleName;
	}
}
