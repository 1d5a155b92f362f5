/*
 * Drives menus, the store, options, stats and the screen stack through typed host commands, as a
 * new player from Game.NewPlayer where saved data matters. Commands such as press, show, key and
 * slide go through Game.Run, whose captured output the asserts search for widget text. Purchases
 * are checked in both player data and saved prefs, and the screen stack through TopScreen, On and
 * Off. Shared statics that a test changes (the user config file, loaded scores) are cleared in
 * finally blocks.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;
using Prefs = PreviewLabs.PlayerPrefs;

[Collection("Game")]
public class MenuTests
{
	/// <summary>
	/// Grid paths add a digit, so "Grid + "0"" names card slot Card00.
	/// </summary>
	const string Grid = "BonusCardScreen/BonusPanel/BonusGrid/Card0";

	static FHUD Hud => FApp.HUD;
	static FPlayerData Data => FApp.CurrentPlayerData;
	static FUpgrade Card(string name) => FApp.UpgradeManager.GetUpgrade(name);

	static bool Heard(string clip)
	{
		// Only sources that are playing count; clip names match by prefix, so "BuyFail" also
		// matches "BuyFail2".
		foreach (AudioSource a in Resources.FindObjectsOfTypeAll(typeof(AudioSource)))
		{
			if (a.isPlaying && a.clip.name.StartsWith(clip))
			{
				return true;
			}
		}
		return false;
	}

	[Fact]
	public void MainMenuButtonsOpenScreensAndPlayLoadsLevel()
	{
		Game.NewPlayer(() =>
		{
			// Each case is a main menu button suffix and a line its screen or panel must show.
			string[][] cases =
			{
				new[] { "Bonus", "BonusCardScreen/CardCount: 0 out of 6" },
				new[] { "Options", "OptionScreen/ResolutionMode: DBG: Res=" },
				new[] { "Quests", "QuestScreen/QuestName: Play your first game" },
				new[] { "Stats", "StatGrid/01/Name: Games Played" },
				new[] { "Leaderboards", "StatGrid/000/Name: Connect to see friends!" },
				new[] { "News", "NewsPanel/Text: " },
				new[] { "MoreGames", "OkPanel/Dialog/Text: Unable to download More Games" },
				new[] { "Facebook", "MainMenu/ButtonFacebook/Label: Connect!" },
			};
			foreach (string[] c in cases)
			{
				Assert.Contains(c[1], Game.Run("press MainMenu Button" + c[0], "show"));
				// Escape closes whatever the button opened and returns to the main menu.
				Game.Run("key Escape", "frames 2");
				Assert.True(Hud.MainMenu.On, c[0]);
				Game.ToMainMenu();
			}
			Assert.Contains("Title: Aww, You're Gonna Leave?", Game.Run("key Escape", "show OkPanel"));
			// Confirming the exit sends the app to the background rather than quitting.
			Assert.Contains("GoToBackground()", Game.Run("press OkPanel ButtonOk"));
			Game.ToMainMenu();
			Assert.Contains("LoadScreen/Tip: ", Game.Run("press MainMenu ButtonPlay", "show LoadScreen"));
			Game.Run("frames 5");
			Assert.Equal("testgenerate2", Application.loadedLevelName);
			Assert.Same(Hud.GameScreen, Hud.TopScreen);
			// Loading the level counts one game played.
			Assert.Equal(1, FApp.StatManager.Stats["GamesPlayed"].Value);
		});
	}

	[Fact]
	public void StoreBuysHeroCardAtDiscount()
	{
		Game.NewPlayer(() =>
		{
			// Owning the bargain card makes the Speedy Feet card cost 180.
			Card("BargainCard").Count = 1;
			Data.Coins = 200;
			Assert.Contains(Grid + "3/Name: Frank's Feast", Game.Run("press MainMenu ButtonBonus", "show BonusCardScreen"));
			string popup = Game.Run("press " + Grid + "0 OnClick", "show BonusPopup");
			Assert.Contains("Dialog/Name: Speedy Feet\\n(Copper Tier)", popup);
			Assert.Contains("ButtonBuy/CurrencyCost: 180", popup);
			// The purchase report buckets the 200 coins held before buying into "100-499".
			Assert.Contains("CoinsBeforePurchase,100-499,TokensBeforePurchase,0,", Game.Run("press BonusPopup ButtonBuy", "frames 70"));
			string shown = Game.Run("show BonusCardScreen");
			Assert.False(Hud.BonusCardScreen.BonusPopup.Open);
			// 200 − 180 leaves 20 coins; the card count is 2 with the bargain card.
			Assert.Contains("BonusCardScreen/Coins: 20", shown);
			Assert.Contains(Grid + "0/Count: 1/1", shown);
			Assert.Contains("CardCount: 2 out of 6", shown);
			Assert.Equal(1, FApp.StatManager.Stats["CardsBought"].Value);
			// The bought card's count is saved in the prefs.
			Assert.Equal(1, Prefs.GetInt("SpeedCard", 0));
			Card("WolfieHowl").Count = 1;
			// The next hero's own card makes three and takes the fourth slot.
			shown = Game.Run("press BonusCardScreen ButtonHeroNext", "show BonusCardScreen");
			Assert.Contains("HeroName: Wolfie", shown);
			Assert.Contains("CardCount: 3 out of 6", shown);
			Assert.Contains(Grid + "3/Name: Wolfie's Howl", shown);
			Assert.Contains("HeroName: Frank", Game.Run("press BonusCardScreen ButtonHeroPrev", "show BonusCardScreen"));
			Game.Run("press BonusCardScreen ButtonBack");
			Assert.Same(Hud.MainMenu, Hud.TopScreen);
		});
	}

	[Fact]
	public void PacksApplyAndSinglePurchaseSellsOnce()
	{
		Game.NewPlayer(() =>
		{
			FBonusCardPopup popup = Hud.BonusCardScreen.BonusPopup;
			Data.Tokens = 10;
			Game.Run("press MainMenu ButtonBonus", "press BonusCardScreen ButtonTabResource", "press " + Grid + "0 OnClick");
			// The first resource pack costs the 10 tokens and gives 1000 coins.
			Assert.Contains("BonusCardScreen/Coins: 1000", Game.Run("press BonusPopup ButtonBuy", "frames 70", "show BonusCardScreen/Coins"));
			Assert.Equal(0, Data.Tokens);
			Game.Run("press BonusCardScreen ButtonTabItem", "press " + Grid + "0 OnClick", "press BonusPopup ButtonBuy");
			// With no tokens left, buying an item plays the fail sound and leaves the popup open.
			Assert.True(Heard("BuyFail") && popup.Open);
			Assert.Equal(0, Data.ExtraLives);
			Game.Run("press BonusPopup ButtonCancel", "frames 2", "press BonusCardScreen ButtonIAPPack FrankFanClub", "press BonusPopup ButtonBuy");
			// With no store connection the purchase fails with a message.
			Assert.Contains("Unable to complete your purchase at this time.", Game.Run("show OkPanel"));
			// A success callback from the store relay then grants the pack and closes the popup.
			Game.Run("press OkPanel ButtonOk", "press IABAndroidManager purchaseSucceeded com.dordelin.monstercrew.frankfanclub", "frames 2");
			Assert.True(Data.FrankFanClub);
			Assert.False(popup.Open);
			string shown = Game.Run("press BonusCardScreen ButtonIAPPack FrankFanClub", "show BonusPopup");
			// A single-purchase pack shows as bought, with no buy button.
			Assert.Contains("LockedText: You've already purchased this!", shown);
			Assert.DoesNotContain("ButtonBuy", shown);
			Game.Run("key Escape", "frames 2", "key Escape", "frames 2");
			Assert.True(Hud.MainMenu.FrankFanClub.On && Hud.MainMenu.FrankFanClub.ImageLoaded);
			// The pack's image on the main menu is loaded from a path that includes the resolution
			// mode.
			Assert.Equal("MainMenu/FrankFanClub/" + FApp.ResolutionMode + "/FrankFanClub01", Hud.MainMenu.FrankFanClub.LastImageName);
			Game.ToMainMenu();
			Assert.True(Hud.MainMenu.FrankFanClub.On);
		});
	}

	[Fact]
	public void OptionsSaveSettingsAndEditTheUserConfig()
	{
		Game.NewPlayer(() =>
		{
			Game.Run("press MainMenu ButtonOptions", "slide OptionScreen/EffectVolume 0.25", "slide OptionScreen/MusicVolume 0.75", "press OptionScreen ButtonToggleTutorial");
			Assert.Equal(0.25f, FApp.SoundManager.EffectVolume);
			Assert.Equal(0.75f, FApp.SoundManager.MusicVolume);
			// The toggle turns the first-game tutorial off.
			Assert.False(Data.FirstGameTutorial);
			// Cancel keeps the tutorial off; OK turns it back on.
			Game.Run("press OptionScreen ButtonResetTutorial", "press OkPanel ButtonCancel", "frames 2");
			Assert.False(Data.FirstGameTutorial);
			Game.Run("press OptionScreen ButtonResetTutorial", "press OkPanel ButtonOk", "frames 2", "press OptionScreen ButtonBack");
			Assert.True(Data.FirstGameTutorial);
			// Volumes reach the prefs only after leaving the options screen.
			Assert.Equal(0.25f, Prefs.GetFloat("EffectVolume", 0));
			Assert.Equal(0.75f, Prefs.GetFloat("MusicVolume", 0));


			string config = FApp.UserConfigFilename;
			try
			{
				Game.Run("press MainMenu ButtonOptions", "press OptionScreen ButtonUserConfig", "type DebugFileEditor/Text AlwaysShowAds", "press DebugFileEditor ButtonSave");
				// Saving the editor writes its text to the user config file and applies it right
				// away.
				Assert.Equal("AlwaysShowAds", File.ReadAllText(config));
				Assert.True(FConfig.AlwaysShowAds);
			}
			finally
			{
				// The file and the flag are reset so later boots and tests are unaffected.
				File.Delete(config);
				FConfig.ProcessString("AlwaysShowAds = false");
			}
			Assert.Contains("CreditsPanel/Dialog/TitleBar/Title: Credits", Game.Run("press OptionScreen ButtonCredits", "show CreditsPanel"));
			Assert.Contains("AboutPanel/Dialog/Text: Monster Crew\\nVersion ", Game.Run("press OptionScreen ButtonAbout", "show AboutPanel"));
		});
	}

	[Fact]
	public void StatsShowUnitsAndScoresSort()
	{
		Game.NewPlayer(() =>
		{
			// Two bought cards show with their unit, "2 cards".
			FApp.StatManager.Event(null, FStat.StatAction.BuyCard, 2);
			string shown = Game.Run("press MainMenu ButtonStats", "show StatScreen");
			Assert.Contains("StatGrid/01/Text: # 0", shown);
			Assert.Contains("StatGrid/05/Text: 2 cards", shown);
			try
			{
				// Scores arrive as name:score pairs separated by semicolons.
				shown = Game.Run("press StatScreen ButtonTabScores", "press FPluginRelay ScoresLoaded Ann:50;Bob:900", "show StatScreen");
				Assert.Contains("StatGrid/000/Name: Connect to see friends!", shown);
				// A row is named 1,000,000,000 minus its score, so 900 gives 0999999100 and 50
				// gives 0999999950; 900 shows as 9.00.
				Assert.Contains("StatGrid/0999999100/Text: 9.00", shown);
				string grid = "HUD/StatScreen/StatPanel/StatGrid/";
				// The higher score is placed above the lower one.
				Assert.True(GameObject.Find(grid + "0999999100").transform.localPosition.y > GameObject.Find(grid + "0999999950").transform.localPosition.y);
				shown = Game.Run("press StatScreen ButtonLeaderboards", "press StatScreen ButtonAchievements");
				Assert.Contains("LeaderboardShowUI()", shown);
				Assert.Contains("AchievementsShowUI()", shown);
			}
			finally
			{
				// Loaded scores are static and would leak into other tests.
				FLeaderboardManager.Scores.Clear();
			}
		});
	}

	[Fact]
	public void QuestScreenShowsQuestStoryAndNext()
	{
		Game.NewPlayer(() =>
		{
			// The quest text on the main menu wraps onto two balanced lines.
			Assert.Equal("The Crypt: Play\nyour first game", Hud.MainMenu.CurrentQuest.text);
			Assert.Contains("QuestScreen/ButtonStory/", Game.Run("press MainMenu ButtonQuests", "show QuestScreen"));
			string shown = Game.Run("press QuestScreen ButtonStory", "show QuestScreen");
			Assert.Contains("ChapterName: The Crypt", shown);
			Assert.Contains("QuestName: Play your first game", shown);
			Assert.Contains("QuestScreen/StoryPanel/ImagePanel/Image <Story01>", shown);
			// A game-start event completes the first quest, and the main menu then shows the next
			// one.
			FApp.StatManager.Event(null, FStat.StatAction.GameStart);
			Game.Run("key Escape", "frames 2");
			Assert.Equal("The Crypt: Collect 100 Coins", Hud.MainMenu.CurrentQuest.text.Replace('\n', ' '));
		});
	}

	[Fact]
	public void ScreenStackHidesAndRestoresBeneath()
	{
		Game.ToMainMenu();
		// Opening options from the store stacks both and hides the screens beneath.
		Game.Run("press MainMenu ButtonBonus", "press BonusCardScreen ButtonOptions");
		Assert.Same(Hud.OptionScreen, Hud.TopScreen);
		Assert.True(Hud.BonusCardScreen.Off && Hud.MainMenu.Off && Hud.IsScreenInStack(Hud.BonusCardScreen));
		// Added without hiding the screen below, the quest screen leaves options on.
		Hud.AddScreen(Hud.QuestScreen, false, false);
		Assert.True(Hud.OptionScreen.On);
		Game.Run("press QuestScreen ButtonBack");
		Assert.Same(Hud.OptionScreen, Hud.TopScreen);
		Assert.False(Hud.IsScreenInStack(Hud.QuestScreen) || Hud.QuestScreen.On);
		// Escape closes an open popup before it touches the screen stack.
		Hud.TurnOnOkPanel("Title", "Text");
		Assert.True(Hud.PopupsOpen());
		Game.Run("key Escape", "frames 2");
		Assert.False(Hud.PopupsOpen());
		Assert.Same(Hud.OptionScreen, Hud.TopScreen);
		Game.Run("key Escape", "frames 2");
		Assert.True(Hud.BonusCardScreen.On && Hud.OptionScreen.Off);
		// Removing the store reveals the main menu as top without turning it on.
		Hud.RemoveScreen(Hud.BonusCardScreen, false);
		Assert.Same(Hud.MainMenu, Hud.TopScreen);
		Assert.True(Hud.MainMenu.Off);
		Hud.AddScreen(Hud.OptionScreen, false);
		// Adding the main menu with true clears the stack, taking options out of it.
		Hud.AddScreen(Hud.MainMenu, true);
		Assert.True(Hud.MainMenu.On && Hud.OptionScreen.Off && !Hud.IsScreenInStack(Hud.OptionScreen));
	}

	[Fact]
	public void BuyPathsPayRefuseLockAndTier()
	{
		Game.NewPlayer(() =>
		{
			FBonusCardPopup popup = Hud.BonusCardScreen.BonusPopup;
			Card("SpeedCard").Count = 1;
			// 499 coins are one short of the 500 upgrade.
			Data.Coins = 499;
			Data.Tokens = 10;
			string shown = Game.Run("press MainMenu ButtonBonus", "press BonusCardScreen ButtonBonus SpeedCard", "show BonusPopup");
			Assert.Contains("UpgradeText: Upgrade to Silver: Speed +20%.", shown);
			Assert.Contains("CurrencyCost: 500", shown);
			Game.Run("press BonusPopup ButtonBuy");
			Assert.True(Heard("BuyFail") && popup.Open);
			Assert.Equal(499, Data.Coins);
			Data.Coins = 500;
			Game.Run("press BonusPopup ButtonBuy", "frames 2");
			Assert.False(popup.Open);
			Assert.Equal(1, Card("SpeedCardSilver").Count);
			Assert.Equal(1, FApp.StatManager.Stats["UpgradesBought"].Value);
			shown = Game.Run("press " + Grid + "0 OnClick", "show BonusPopup");
			Assert.Contains("Dialog/Name: Speedy Feet\\n(Silver Tier)", shown);
			// The gold tier is paid in tokens.
			Assert.Contains("ButtonBuy/CurrencyIcon [MonsterToken]", shown);
			Game.Run("press BonusPopup ButtonBuy", "frames 2");
			// Silver took all 500 coins and gold all 10 tokens.
			Assert.Equal(0, Data.Tokens);
			Assert.Equal(0, Data.Coins);
			Assert.Equal(1, Card("SpeedCardGold").Count);
			shown = Game.Run("press " + Grid + "2 OnClick", "show BonusPopup");
			// Slot 2's card is locked behind story chapters and cannot be bought.
			Assert.Contains("LockedText: This will be unlocked by completing more\\nChapters in the Story.", shown);
			Assert.DoesNotContain("ButtonBuy", shown);
			Assert.Contains("ButtonBuy/CurrencyCost: 150", Game.Run("press BonusPopup ButtonCancel", "frames 2", "press " + Grid + "3 OnClick", "show BonusPopup"));
		});
	}

	[Fact]
	public void StoreTabsListPacksByCategory()
	{
		Game.ToMainMenu();
		Hud.TurnOnBonusCardScreen();
		// The default tab lists only the fan club pack; the resource tab lists four.
		Assert.Equal(new[] { "FrankFanClub" }, Packs());
		Hud.TurnOnBonusCardScreen("TabResource");
		Assert.Equal(new[] { "CoinPack", "TokenPack", "TokenPackMoney", "FrankFanClub" }, Packs());
		Assert.Contains(Grid + "2/Cost: Purchase", Game.Run("show " + Grid + "2"));
		// The extra life tab also opens its purchase popup.
		Hud.TurnOnBonusCardScreen("ExtraLifePOP");
		Assert.Equal(new[] { "ExtraLifePOP", "ExtraLifeBundle", "FrankFanClub" }, Packs());
		Assert.Contains("UpgradeText: Buy an Extra Life Zap.  You have ", Game.Run("show BonusPopup"));
	}

	/// <summary>
	/// Names of the active grid items that carry a pack, in child order.
	/// </summary>
	static List<string> Packs()
	{
		List<string> names = new List<string>();
		foreach (FBonusGridItem item in Hud.BonusCardScreen.BonusGrid.GetComponentsInChildren<FBonusGridItem>())
		{
			if (item.IAPPack != null && item.gameObject.activeSelf)
			{
				names.Add(item.IAPPack.Name);
			}
		}
		return names;
	}
}
