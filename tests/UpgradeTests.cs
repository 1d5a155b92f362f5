/*
 * Builds an upgrade manager from inline XML and checks loading, prerequisite chains, purchase
 * gating and which card the bonus screen lists. Load must call LoadXml before LinkPrereqs, because
 * linking builds the parent-to-child tier links. The second test swaps in the test manager as the
 * global one and restores the saved manager afterwards.
 */
using System.Collections.Generic;
using System.Xml;
using Xunit;

[Collection("Game")]
public class UpgradeTests
{
	/// <summary>
	/// Covers a duplicate name, a three-tier Magnet chain, token currency, a hidden entry and an
	/// entry that can't be bought.
	/// </summary>
	const string cUpgrades = "<Upgrades>"
		+ "<Upgrade Name='Magnet' VisibleName='Magnet' Cost='100' />"
		+ "<Upgrade Name='Magnet' Cost='1' />"
		+ "<Upgrade Name='MagnetSilver' Prereq='Magnet' Cost='300' />"
		+ "<Upgrade Name='MagnetGold' Prereq='MagnetSilver' Cost='5' Currency='Token' />"
		+ "<Upgrade Name='Secret' Visible='false' />"
		+ "<Upgrade Name='Closed' Purchaseable='false' />"
		+ "</Upgrades>";

	static FUpgradeManager Load()
	{
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(cUpgrades);
		FUpgradeManager manager = new FUpgradeManager();
		Assert.True(manager.LoadXml(doc.DocumentElement));
		manager.LinkPrereqs();
		return manager;
	}

	[Fact]
	public void PrerequisitesLinkTiersAndGateTheirPurchase()
	{
		FUpgradeManager manager = Load();
		FUpgrade magnet = manager.GetUpgrade("Magnet");
		FUpgrade silver = manager.GetUpgrade("MagnetSilver");
		Assert.Equal(100, magnet.Cost); // a name given twice keeps its first entry
		Assert.Same(silver, magnet.Children[0]);
		// MagnetGold sits two links below Magnet and reports level 2.
		Assert.Equal(2, manager.GetUpgrade("MagnetGold").GetUpgradeLevel());
		Assert.Equal(FPlayerData.Currency.Token, manager.GetUpgrade("MagnetGold").Currency);
		// A tier is ready only while unowned and once its prerequisite is owned. Buying Magnet
		// closes it and opens Silver.
		Assert.True(magnet.ReadyToPurchase());
		Assert.False(silver.ReadyToPurchase());
		magnet.Count = 1;
		Assert.False(magnet.ReadyToPurchase());
		Assert.True(silver.ReadyToPurchase());
		Assert.False(manager.GetUpgrade("Closed").ReadyToPurchase());
	}

	[Fact]
	public void BonusScreenShowsTheCurrentTierOfEachVisibleCard()
	{
		FUpgradeManager saved = FApp.UpgradeManager;
		try
		{
			FApp.UpgradeManager = Load();
			List<string> shown = new List<string>();
			FApp.UpgradeManager.GetBonusScreenUpgrades(0, shown);
			// Secret is hidden, and later tiers stay hidden until their prerequisite is owned.
			// Once Magnet and Silver are owned, the Magnet card shows Silver.
			Assert.Equal(new[] { "Magnet", "Closed" }, shown);
			FApp.UpgradeManager.GetUpgrade("Magnet").Count = 1;
			FApp.UpgradeManager.GetUpgrade("MagnetSilver").Count = 1;
			shown.Clear();
			FApp.UpgradeManager.GetBonusScreenUpgrades(0, shown);
			Assert.Equal(new[] { "MagnetSilver", "Closed" }, shown);
		}
		finally
		{
			FApp.UpgradeManager = saved;
		}
	}
}
