/*
 * Runs the store screen, which fills a fixed pool of grid items with upgrade cards and purchasable
 * packs for the active tab, shows the hero and the coin, token and card counts, and opens a popup
 * for a chosen entry. Start collects the grid's children into mBonusGridItems, and every tab fill
 * reuses that pool: it fills slots from index 0, then deactivates the rest. TurnOn scales the clip
 * width once, opens the Card tab and syncs hero, currency and count labels. Buy methods go through
 * the upgrade and IAP managers, then resync the affected grid item and labels.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent (typeof(UIPanel))]
public class FBonusCardScreen : FScreen
{
	/// <summary>
	/// Card, Resource and Item take the values 0, 1 and 2, which SetTab compares with indices into
	/// ButtonTabBorders and ButtonTabBackgrounds; None (-1) matches no tab.
	/// </summary>
	public enum TabModes
	{
		None = -1,
		Card,
		Resource,
		Item,
	};
	
	#region Editor Members
	public UIDraggablePanel BonusPanel;
	public UIGrid BonusGrid;
	public FBonusCardPopup BonusPopup;
	public UILabel Coins;
	public UILabel Tokens;
	public UISprite HeroPortrait;
	public UILabel HeroName;
	public UILabel CardCount;
	public UISprite[] ButtonTabBorders;
	public UISprite[] ButtonTabBackgrounds;
	public ParticleSystem CardBuyParticles;
	#endregion
	
	#region Public
	/// <summary>
	/// Read only by ButtonBack, which forces an elevator reshuffle when this is true and the
	/// elevator panel is on.
	/// </summary>
	public bool DoElevatorReshuffle
	{
		get
		{
			return (mDoElevatorReshuffle);
		}
		set
		{
			mDoElevatorReshuffle = value;
		}
	}
	
	public TabModes TabMode
	{
		get;
		set;
	}
	#endregion
	
	#region Protected
	protected void Start()
	{
		// Starting at None keeps the first press of any tab button from being ignored as "already
		// on this tab", and makes SyncCurrentTab do nothing until a tab is set.
		TabMode = TabModes.None;

		mPopupUpgrade = null;
		mPopupIAPPack = null;
		
		FindGridItems();
		
		mUpgradeNames = new List<string>();

		mClippingSet = false;

		if (Coins != null)
		{
			mCoinPinball = Coins.GetComponent<FPinballText>();
		}
		if (Tokens != null)
		{
			mTokenPinball = Tokens.GetComponent<FPinballText>();
		}
	}
	
	/// <summary>
	/// Rebuilds the pool in child order from BonusGrid's direct children that carry an
	/// FBonusGridItem; other children are skipped, and a missing BonusGrid leaves the list empty.
	/// </summary>
	protected void FindGridItems()
	{
		if (mBonusGridItems == null)
		{
			mBonusGridItems = new List<FBonusGridItem>();
		}
		else
		{
			mBonusGridItems.Clear();
		}
		
		if (BonusGrid != null)
		{
			for(int cardIndex = 0; cardIndex < BonusGrid.transform.childCount; cardIndex++)
			{
				GameObject go = BonusGrid.transform.GetChild(cardIndex).gameObject;
				if (go != null)
				{
					FBonusGridItem item = go.GetComponent<FBonusGridItem>();
					if (item != null)
					{
						mBonusGridItems.Add(item);
					}
				}
			}
		}
	}
	
	public override void Update()
	{
		base.Update();
		
		// Uses real time, so Time.timeScale has no effect; the last refresh time starts at 0, so
		// the first refresh comes once more than 5 seconds have passed since startup.
		float t = Time.realtimeSinceStartup - mLastTapjoyUpdate;
		if (t > 5.0f)
		{
			FTapjoy.RefreshPoints();
			mLastTapjoyUpdate = Time.realtimeSinceStartup;
		}
		
		// Escape acts as Back only while the bonus popup is closed and no HUD popup is open.
		if (BonusPopup == null ||
			BonusPopup.Open == false)
		{
			if (Input.GetKeyDown(KeyCode.Escape) == true)
			{
				if (FApp.HUD.PopupsOpen() == false)
				{
					ButtonBack();
				}
			}
		}
	}
	#endregion
	
	#region Public
	/// <summary>
	/// After removing itself, refreshes the quest summary bar and elevator panel, but only when the
	/// game screen is now the top screen and on; any reshuffle runs before SyncStoreStuff.
	/// </summary>
	public void ButtonBack()
	{
		FApp.HUD.RemoveScreen(this);
		
		if (FApp.HUD.GameScreen == FApp.HUD.TopScreen &&
			FApp.HUD.GameScreen != null &&
			FApp.HUD.GameScreen.On == true)
		{
			if (FApp.HUD.GameScreen.QuestSummaryBar != null &&
				FApp.HUD.GameScreen.QuestSummaryBar.On == true)
			{
				FApp.HUD.GameScreen.QuestSummaryBar.SyncQuest();
			}
			
			if (FApp.HUD.GameScreen.ElevatorPanel != null &&
				FApp.HUD.GameScreen.ElevatorPanel.On == true)
			{
				if (DoElevatorReshuffle == true)
				{
					FApp.HUD.GameScreen.ElevatorPanel.CheckForceShuffle();
				}
				
				FApp.HUD.GameScreen.ElevatorPanel.SyncStoreStuff();
			}
		}
	}
	
	public void ButtonOptions()
	{
		FApp.HUD.AddScreen(FApp.HUD.OptionScreen, false);
	}

	public void ButtonQuests()
	{
		FApp.HUD.AddScreen(FApp.HUD.QuestScreen, false);
	}
	
	public void ButtonStats()
	{
		FApp.HUD.TurnOnStatsScreen();
	}
	
	/// <summary>
	/// A null neighbour from the hero manager leaves the current hero unchanged.
	/// </summary>
	public void ButtonHeroPrev()
	{
		FHeroDefinition curHero = FApp.CurrentPlayerData.HeroDefinition;
		if (curHero == null)
		{
			return;
		}
		
		FHeroDefinition newHero = FApp.HeroManager.GetHeroByPrevID(curHero.ID);
		if (newHero != null)
		{
			ChangeHeroes(newHero.ID);
		}
	}
	
	public void ButtonHeroNext()
	{
		FHeroDefinition curHero = FApp.CurrentPlayerData.HeroDefinition;
		if (curHero == null)
		{
			return;
		}
		
		FHeroDefinition newHero = FApp.HeroManager.GetHeroByNextID(curHero.ID);
		if (newHero != null)
		{
			ChangeHeroes(newHero.ID);
		}
	}
	
	/// <summary>
	/// The upgrade is stored in mPopupUpgrade even when no popup exists; the sound plays only when
	/// the popup actually opens.
	/// </summary>
	public void ButtonBonus(string upgradeName)
	{
		mPopupUpgrade = FApp.UpgradeManager.GetUpgrade(upgradeName);
		if (mPopupUpgrade == null)
		{
			return;
		}
		
		if (BonusPopup == null)
		{
			return;
		}
		
		FApp.SoundManager.PlaySoundSet("BonusScreenPopupTurnOn");
		BonusPopup.TurnOn(mPopupUpgrade);
	}
	
	public void ButtonIAPPack(string packName)
	{
		mPopupIAPPack = FApp.IAPManager.GetPack(packName);
		if (mPopupIAPPack == null)
		{
			return;
		}
		
		if (BonusPopup == null)
		{
			return;
		}
		
		FApp.SoundManager.PlaySoundSet("BonusScreenPopupTurnOn");
		BonusPopup.TurnOn(mPopupIAPPack);
	}
	
	/// <summary>
	/// Pressing the tab already shown does nothing, so it neither replays the sound nor rebuilds
	/// the grid.
	/// </summary>
	public void ButtonTabCard()
	{
		if (TabMode != TabModes.Card)
		{
			FApp.SoundManager.PlaySoundSet("BonusScreenPopupTurnOn");
			SyncCardTab();
		}
	}
	
	public void ButtonTabResource()
	{
		if (TabMode != TabModes.Resource)
		{
			FApp.SoundManager.PlaySoundSet("BonusScreenPopupTurnOn");
			SyncResourceTab();
		}
	}
	
	public void ButtonTabItem()
	{
		if (TabMode != TabModes.Item)
		{
			FApp.SoundManager.PlaySoundSet("BonusScreenPopupTurnOn");
			SyncItemTab();
		}
	}
	
	/// <summary>
	/// The player's hero is set and saved before the syncs, because the tab, hero and card count
	/// syncs all read CurrentPlayerData.HeroDefinition.
	/// </summary>
	public void ChangeHeroes(int newID)
	{
		FHeroDefinition newHero = FApp.HeroManager.GetHeroByID(newID);
		if (newHero == null)
		{
			return;
		}
		
		FApp.CurrentPlayerData.Hero = newHero.Prefab;
		FApp.CurrentPlayerData.Save();
		
		SyncCurrentTab();
		
		SyncHeroData();
		
		SyncCardCount();
	}
	
	protected void SyncCurrentTab()
	{
		switch(TabMode)
		{
			case TabModes.Card:		SyncCardTab();		break;
			case TabModes.Resource:	SyncResourceTab();	break;
			case TabModes.Item:		SyncItemTab();		break;
		}
	}
	
	/// <summary>
	/// Highlights the tab whose index equals (int)m and turns every other one off, so None turns
	/// all off; ButtonTabBackgrounds is indexed with the same index as ButtonTabBorders.
	/// </summary>
	protected void SetTab(TabModes m)
	{
		TabMode = m;
		
		for (int tabIndex = 0; tabIndex < ButtonTabBorders.Length; tabIndex++)
		{
			if (ButtonTabBorders[tabIndex] != null)
			{
				if (tabIndex == (int)m)
				{
					ButtonTabBorders[tabIndex].spriteName = "button_purp_border_tab_on";
				}
				else
				{
					ButtonTabBorders[tabIndex].spriteName = "button_purp_border_tab_off";
				}
			}
			
			if (ButtonTabBackgrounds[tabIndex] != null)
			{
				if (tabIndex == (int)m)
				{
					ButtonTabBackgrounds[tabIndex].spriteName = "button_purp_back_small_tab_on";
				}
				else
				{
					ButtonTabBackgrounds[tabIndex].spriteName = "button_purp_back_small_tab";
				}
			}
		}
		
		switch(TabMode)
		{
			case TabModes.Card:		FApp.TrackScreenView("StoreCardTab");		break;
			case TabModes.Resource:	FApp.TrackScreenView("StoreResourceTab");	break;
			case TabModes.Item:		FApp.TrackScreenView("StoreItemTab");		break;
		}
	}
	
	/// <summary>
	/// Fills slots first with the current hero's bonus-screen upgrades, then with packs whose
	/// Category is All, then hides the unused slots; with no hero it returns before SetTab, so the
	/// tab and grid stay as they were.
	/// </summary>
	protected void SyncCardTab()
	{
		FHeroDefinition hero = FApp.CurrentPlayerData.HeroDefinition;
		if (hero == null)
		{
			return;
		}
		
		SetTab(TabModes.Card);
		
		mUpgradeNames.Clear();
		FApp.UpgradeManager.GetBonusScreenUpgrades(hero.ID, mUpgradeNames);
		
		// cardsUsed is the next free pool slot; an upgrade name the manager cannot resolve is
		// skipped without using a slot.
		int cardsUsed = 0;
		for (int upgradeIndex = 0; upgradeIndex < mUpgradeNames.Count; upgradeIndex++)
		{
			FUpgrade u = FApp.UpgradeManager.GetUpgrade(mUpgradeNames[upgradeIndex]);
			if (u == null)
			{
				continue;
			}
			
			FBonusGridItem item = mBonusGridItems[cardsUsed];
			if (item == null)
			{
				continue;
			}
			
			if (item.gameObject.activeInHierarchy == false)
			{
				NGUITools.SetActive(item.gameObject, true);
			}
			
			item.SyncBonus(u, true);
			
			cardsUsed++;
			
			// Stops when the pool is full and upgrades remain; with 10 slots and 12 upgrades it
			// logs and breaks after index 9, while with exactly 10 upgrades index 9 is the last
			// one and nothing is logged.
			if (cardsUsed >= mBonusGridItems.Count && upgradeIndex < mUpgradeNames.Count - 1)
			{
				Debug.LogError("Bonus Screen Grid does not have enough items to show all upgrades; add more.");
				break;
			}
		}
		
		// Packs only get slots left over after the upgrades.
		if (cardsUsed < mBonusGridItems.Count)
		{
			foreach(KeyValuePair<string, FIAPPack> kv in FApp.IAPManager.Packs)
			{
				FIAPPack p = kv.Value;
				if (p == null ||
					p.Category != FIAPPack.Categories.All)
				{
					continue;
				}
				
				FBonusGridItem item = mBonusGridItems[cardsUsed];
				if (item == null)
				{
					continue;
				}
				
				if (item.gameObject.activeSelf == false)
				{
					NGUITools.SetActive(item.gameObject, true);
				}
				
				item.SyncIAPPack(p, true);
				cardsUsed++;
				
				if (cardsUsed >= mBonusGridItems.Count)
				{
					Debug.LogError("Bonus Screen Grid does not have enough items to show all IAPPacks; add more.");
					break;
				}
			}
		}

		// Hides slots left active by an earlier fill; with 10 slots and 7 used, slots 7 to 9 are
		// deactivated.
		for (int cardIndex = cardsUsed; cardIndex < mBonusGridItems.Count; cardIndex++)
		{
			NGUITools.SetActive(mBonusGridItems[cardIndex].gameObject, false);
		}
		
		if (BonusGrid != null)
		{
			// Reposition lays out the active items, and ResetPosition returns the scroll panel to
			// its start.
			BonusGrid.Reposition();
		}
		
		if (BonusPanel != null)
		{
			BonusPanel.ResetPosition();
		}
	}
	
	/// <summary>
	/// Shared by the Resource and Item tabs: shows packs of the given category plus those in
	/// category All, in the enumeration order of the Packs dictionary.
	/// </summary>
	protected void SyncIAPPack(FIAPPack.Categories category)
	{
		int cardsUsed = 0;
			
		foreach(KeyValuePair<string, FIAPPack> kv in FApp.IAPManager.Packs)
		{	
			FIAPPack p = kv.Value;
			if (p == null ||
				(p.Category != category && p.Category != FIAPPack.Categories.All))
			{
				continue;
			}
			
			FBonusGridItem item = mBonusGridItems[cardsUsed];
			if (item == null)
			{
				continue;
			}
			
			if (item.gameObject.activeSelf == false)
			{
				NGUITools.SetActive(item.gameObject, true);
			}
			
			item.SyncIAPPack(p, true);
			cardsUsed++;
			
			if (cardsUsed >= mBonusGridItems.Count)
			{
				Debug.LogError("Bonus Screen Grid does not have enough items to show all IAPPacks; add more.");
				break;
			}
		}
		
		for (int cardIndex = cardsUsed; cardIndex < mBonusGridItems.Count; cardIndex++)
		{
			NGUITools.SetActive(mBonusGridItems[cardIndex].gameObject, false);
		}
		
		if (BonusGrid != null)
		{
			BonusGrid.Reposition();
		}
		
		if (BonusPanel != null)
		{
			BonusPanel.ResetPosition();
		}
	}
	
	/// <summary>
	/// Re-syncs active slots that already hold a pack, without changing layout or slot assignment,
	/// then refreshes the coin, token and card labels with animated (non-immediate) counts.
	/// </summary>
	protected void SyncIAPItemsOnCurrentTab()
	{
		if (mBonusGridItems == null)
		{
			return;
		}
		
		for (int cardIndex = 0; cardIndex < mBonusGridItems.Count; cardIndex++)
		{
			if (mBonusGridItems[cardIndex].gameObject == null)
			{
				continue;
			}
			
			if (mBonusGridItems[cardIndex].gameObject.activeSelf == false)
			{
				continue;
			}
			
			if (mBonusGridItems[cardIndex].IAPPack == null)
			{
				continue;
			}
			
			mBonusGridItems[cardIndex].SyncIAPPack(mBonusGridItems[cardIndex].IAPPack, true);
		}
		
		SyncCoins(false);
		SyncTokens(false);
		SyncCardCount();
	}
	
	protected void SyncResourceTab()
	{
		SetTab(TabModes.Resource);
		SyncIAPPack(FIAPPack.Categories.Resource);
	}
	
	protected void SyncItemTab()
	{
		SetTab(TabModes.Item);
		SyncIAPPack(FIAPPack.Categories.Item);
	}
	
	protected void SyncHeroData()
	{
		FHeroDefinition hero = FApp.CurrentPlayerData.HeroDefinition;
		if (hero == null)
		{
			return;
		}
		
		if (HeroPortrait != null)
		{
			HeroPortrait.spriteName = hero.BodyShot;
		}
		
		if (HeroName != null)
		{
			HeroName.text = hero.VisibleName;
		}
	}
	
	/// <summary>
	/// TurnOn passes immediate as true, while the purchase paths pass false.
	/// </summary>
	public void SyncCoins(bool immediate)
	{
		if (mCoinPinball != null)
		{
			mCoinPinball.SetNumber(FApp.CurrentPlayerData.Coins, 1.0f, immediate);
		}
	}
	
	public void SyncTokens(bool immediate)
	{
		if (mTokenPinball != null)
		{
			mTokenPinball.SetNumber(FApp.CurrentPlayerData.Tokens, 1.0f, immediate);
		}
	}
	
	/// <summary>
	/// With owned 3 and total 12 the label reads "3 out of 12" followed by a line break and "Cards
	/// &amp; Upgrades".
	/// </summary>
	protected void SyncCardCount()
	{
		if (FApp.UpgradeManager == null)
		{
			return;
		}
		
		if (FApp.CurrentPlayerData == null)
		{
			return;
		}
		
		if (FApp.CurrentPlayerData.HeroDefinition == null)
		{
			return;
		}
		
		if (CardCount != null)
		{
			int owned = 0;
			int total = 0;
			FApp.UpgradeManager.GetNumberUpgrades(FApp.CurrentPlayerData.HeroDefinition.ID, out owned, out total);
			CardCount.text = owned.ToString() + " out of " + total + "\nCards & Upgrades";
		}
	}
	
	/// <summary>
	/// Every TurnOn hides the buy particles and the popup before refilling.
	/// </summary>
	public override void TurnOn()
	{
		base.TurnOn();

		FApp.TrackScreenView("BonusCardScreen");

		if (CardBuyParticles != null)
		{
			NGUITools.SetActive(CardBuyParticles.gameObject, false);
		}
		
		if (BonusPopup != null)
		{
			NGUITools.SetActive(BonusPopup.gameObject, false);
		}
		
		// The flag makes the clip scaling run once; without it each TurnOn would scale the already
		// scaled width again.
		if (mClippingSet == false)
		{
			mClippingSet = true;
			
			if (BonusPanel != null)
			{
				UIPanel panel = BonusPanel.GetComponent<UIPanel>();
				if (panel != null)
				{
					Vector4 clipRange = panel.clipRange;
					// Scales the clip width by the screen aspect relative to 1026 by 768; a width
					// of 1000 becomes ceil(1000 × 1136 / 1026 × 768 / 640) = 1329 on a 1136 by 640
					// screen.
					clipRange.z = Mathf.CeilToInt(clipRange.z * Screen.width / 1026.0f * 768.0f / Screen.height);

					panel.clipRange = clipRange;
				}
			}
		}
		
		// The screen always opens on the Card tab.
		SyncCardTab();
		
		SyncHeroData();
		
		SyncCoins(true);
		SyncTokens(true);
		
		SyncCardCount();
		
		FTapjoy.RefreshPoints();
	}
	
	/// <summary>
	/// Opens the screen, then treats popupItem first as an upgrade name, then as a pack name, then
	/// as one of the keywords in the final switch.
	/// </summary>
	public void TurnOn(string popupItem)
	{
		TurnOn();
		
		if(string.IsNullOrEmpty(popupItem) == true)
		{
			return;
		}
		
		FUpgrade u = FApp.UpgradeManager.GetUpgrade(popupItem);
		if (u != null)
		{
			// Follows first children from the named upgrade while the current one is at its Limit;
			// if A is maxed and its first child B is not, B's popup opens, and a maxed upgrade
			// with no children still opens its own popup.
			while(u != null)
			{
				if (u.Count < u.Limit)
				{
					break;
				}
				
				if (u.Children.Count > 0)
				{
					u = u.Children[0];
				}
				else
				{
					break;
				}
			}
			
			ButtonBonus(u.Name);
			return;
		}
		
		FIAPPack p = FApp.IAPManager.GetPack(popupItem);
		if (p != null)
		{
			// Resource and Item packs switch to their tab; packs of other categories stay on the
			// Card tab set by TurnOn.
			if (p.Category == FIAPPack.Categories.Resource)
			{
				SyncResourceTab();
			}
			else if (p.Category == FIAPPack.Categories.Item)
			{
				SyncItemTab();
			}

			// The popup opens only for a pack whose IsReady is true or for a single-purchase pack
			// whose item the player already holds.
			if (p.IsReady() || (p.SinglePurchase == true && FApp.CurrentPlayerData.GetInventoryCount(p.Item) > 0))
			{
				ButtonIAPPack(p.Name);
			}
			return;
		}
		
		switch(popupItem)
		{
			case "Tapjoy":			FTapjoy.ShowOffers();		break;
			case "TabResource":		SyncResourceTab();			break;
			case "TabItem":			SyncItemTab();				break;
		}
	}
	
	/// <summary>
	/// Particles are stopped and cleared, and the analytics checkpoint and event are logged only
	/// while the object is active in the hierarchy, all before base.TurnOff.
	/// </summary>
	public override void TurnOff()
	{
		if (CardBuyParticles != null)
		{
			CardBuyParticles.Stop();
			CardBuyParticles.Clear();
		}

		if (gameObject.activeInHierarchy == true)
		{
			FTestFlight.PassCheckpoint("TurnOffBonusCardScreen");
			FFlurry.LogEvent("TurnOffBonusCardScreen");
		}

		base.TurnOff();
	}
	
	/// <summary>
	/// Refused outside the Card tab. On success, GetUpgradeLevel is read after the purchase, so a
	/// level above 0 counts as BuyUpgrade and otherwise BuyCard; the first active slot whose
	/// upgrade has the same Name or SortKey is re-synced with the bought upgrade, which can replace
	/// a sibling shown in that slot.
	/// </summary>
	public bool BuyUpgrade(FUpgrade u)
	{
		if (u == null)
		{
			return (false);
		}
		
		if (TabMode != TabModes.Card)
		{
			Debug.LogError("FBonusCardScreen::BuyUpgrade: Not in Card Mode.");
			return (false);
		}
		
		if (FApp.UpgradeManager.BuyUpgrade(u.Name) == true)
		{
			if (u.GetUpgradeLevel() > 0)
			{
				FApp.StatManager.Event(null, FStat.StatAction.BuyUpgrade, 1);
			}
			else
			{
				FApp.StatManager.Event(null, FStat.StatAction.BuyCard, 1);
			}
			FApp.StatManager.StringEvent(u.Name, FStat.StatAction.HaveCard, 1);
			
			FApp.SoundManager.PlaySoundSet("BuySuccess");
			
			FApp.CurrentPlayerData.Save();
			
			for (int boughtIndex = 0; boughtIndex < mBonusGridItems.Count; boughtIndex++)
			{
				if (mBonusGridItems[boughtIndex].Upgrade == null ||
					mBonusGridItems[boughtIndex].gameObject.activeSelf == false)
				{
					continue;
				}
				
				if (mBonusGridItems[boughtIndex].Upgrade.Name == u.Name ||
					mBonusGridItems[boughtIndex].Upgrade.SortKey == u.SortKey)
				{
					mBonusGridItems[boughtIndex].SyncBonus(u, true);
					if (CardBuyParticles != null)
					{
						if (CardBuyParticles.gameObject.activeSelf == false)
						{
							NGUITools.SetActive(CardBuyParticles.gameObject, true);
						}
						
						Vector3 pt = mBonusGridItems[boughtIndex].Icon.gameObject.transform.position;
						// Places the particles 3 units lower on z than the item icon.
						pt.z -= 3.0f;
						CardBuyParticles.gameObject.transform.position = pt;
						CardBuyParticles.Play();
					}
					break;
				}
			}
			
			SyncCoins(false);
			SyncTokens(false);
			
			SyncCardCount();
			
			// The elevator panel only receives the new card while it is on.
			if (FApp.HUD.GameScreen != null &&
				FApp.HUD.GameScreen.ElevatorPanel != null &&
				FApp.HUD.GameScreen.ElevatorPanel.On == true)
			{
				FApp.HUD.GameScreen.ElevatorPanel.AddNewCard(u.Name);
			}
			
			return (true);
		}
		else
		{
			FApp.SoundManager.PlaySoundSet("BuyFail");
			return (false);
		}
	}
	
	/// <summary>
	/// On failure, packs not priced in Money play the fail sound, while Money packs turn on the
	/// popup spinner, which ClearSpinnerForPack for the same pack turns off.
	/// </summary>
	public bool BuyIAPPack(FIAPPack p)
	{
		if (p == null)
		{
			return (false);
		}
	
		if (FApp.IAPManager.BuyPack(p.Name) == true)
		{
			FApp.SoundManager.PlaySoundSet("BuySuccess");
			return (true);
		}
		else
		{
			if (p.Currency != FPlayerData.Currency.Money)
			{
				FApp.SoundManager.PlaySoundSet("BuyFail");
			}
			else if (BonusPopup != null)
			{
				BonusPopup.TurnOnSpinner();
			}
			return (false);
		}
	}
	
	/// <summary>
	/// Called when prices are fetched; refreshes the packs already on screen without changing
	/// layout.
	/// </summary>
	public void PricesFetched()
	{
		SyncIAPItemsOnCurrentTab();
	}
	
	/// <summary>
	/// A FrankFanClub pack rebuilds the whole current tab; other packs only refresh their slots.
	/// The popup then closes if it shows this pack.
	/// </summary>
	public void IAPPackPurchased(FIAPPack pack)
	{
		FApp.SoundManager.PlaySoundSet("BuySuccess");
		if (pack.Item == FIAPPack.Items.FrankFanClub)
		{
			SyncCurrentTab();
		}
		else
		{
			SyncIAPItemsOnCurrentTab();
		}
		SyncCoins(false);
		SyncTokens(false);
		ClearPopupForPack(pack);
	}
	
    /// <summary>
    /// Compares by reference, so only a popup showing this exact pack object is closed.
    /// </summary>
    public void ClearPopupForPack (FIAPPack pack)
	{
        if (pack == null) 
		{
            return;
        }
        
		if (BonusPopup == null)
		{
			return;
		}
		
        if (BonusPopup.IAPPack != pack) 
		{
            return;
        }
        
		BonusPopup.TurnOff();
	}
	
    /// <summary>
    /// A null errorMessage only hides the spinner; a message also opens an OK panel titled
    /// "Purchase".
    /// </summary>
    public void ClearSpinnerForPack(FIAPPack pack, string errorMessage = null)
	{
        if (pack == null) 
		{
            return;
        }
        
		if (BonusPopup == null)
		{
			return;
		}
		
        if (BonusPopup.IAPPack != pack) 
		{
            return;
        }
        
		BonusPopup.TurnOffSpinner();
		
        if (errorMessage != null) 
		{
			FApp.HUD.TurnOnOkPanel("Purchase", errorMessage);
        }
	}
	#endregion
	
	/// <summary>
	/// Pool of grid items filled by FindGridItems and shared by every tab fill and by BuyUpgrade.
	/// </summary>
	protected List<FBonusGridItem> mBonusGridItems;
	protected FUpgrade mPopupUpgrade;
	protected FIAPPack mPopupIAPPack;
	
	/// <summary>
	/// Reused buffer, cleared and refilled on each SyncCardTab.
	/// </summary>
	protected List<string> mUpgradeNames;
	
	protected bool mDoElevatorReshuffle = false;
	protected bool mClippingSet = false;
	
	protected FPinballText mCoinPinball = null;
	protected FPinballText mTokenPinball = null;
	
	protected float mLastTapjoyUpdate = 0.0f;
}
