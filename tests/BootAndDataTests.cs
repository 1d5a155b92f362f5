/*
 * xUnit tests that boot the game through the Game host and check the main menu, player data saving
 * and loading, logging and user config, helper utilities, loot tables, payments, clearing data,
 * stats and quests, and random ranges. They share the static state in FApp and the PlayerPrefs
 * file, so tests that change player data take a Snapshot first and Restore it in finally. Screens
 * are driven by text commands passed to Game.Run, whose returned text is searched for labels and
 * messages.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using UnityEngine;
using Xunit;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

[Collection("Game")]
public class BootAndDataTests
{
	// PlayerPrefs reads its file again when it comes back to the data folder.
	static void RereadPlayerPrefs()
	{
		Application.persistentDataPath = Game.DataPath + "-empty";
		// Reading a key while the folder is empty is what makes PlayerPrefs switch files; the -1
		// default shows nothing was loaded there.
		Assert.Equal(-1, PlayerPrefs.GetInt("Coins", -1));
		Application.persistentDataPath = Game.DataPath;
	}

	// Saves the player data; Restore puts it back as it was, read again from the file.
	static string Snapshot()
	{
		// Saving first makes the file match memory, so its text is the whole state to put back.
		FApp.CurrentPlayerData.Save();
		return File.ReadAllText(PlayerPrefs.GetFilename());
	}

	static void Restore(string saved)
	{
		File.WriteAllText(PlayerPrefs.GetFilename(), saved);
		RereadPlayerPrefs();
		FApp.CurrentPlayerData.Load();
	}

	static FPlayerData Reload()
	{
		FPlayerData loaded = new FPlayerData();
		loaded.Load();
		return loaded;
	}

	[Fact]
	public void BootShowsTheMainMenuAndPlayerDataComesBack()
	{
		FPlayerData player = FApp.CurrentPlayerData;
		FUpgrade card = FApp.UpgradeManager.GetUpgrade("SpeedCard");
		string saved = Snapshot();
		try
		{
			player.Coins = 1000;
			foreach (FNewsItem item in FNewsManager.Items)
			{
				// Each item's Read is set to its Popup flag, so the news badge counted below
				// depends only on items that are not popups.
				item.Read = item.Popup;
			}
			Game.ToMainMenu();
			string shown = Game.Run("show MainMenu");
			FQuest quest = FApp.QuestManager.CurrentQuest;
			// The label shows its line break as a backslash and an n; for a label A:\nB the groups
			// are A: and B, joined to A: B to match ChapterName + ": " + VisibleName.
			Match label = Regex.Match(shown, @"MainMenu/CurrentQuest: (.+)\\n(.+)");
			Assert.Equal(quest.ChapterName + ": " + quest.VisibleName, label.Groups[1].Value + " " + label.Groups[2].Value);
			Assert.Matches("MainMenu/StoreNotif/Count: [1-9]", shown);
			Assert.Contains("MainMenu/NewsNotif/Count: 1", shown);
			Assert.Contains("MainMenu/ButtonFacebook/Label: Connect!", shown);

			player.Tokens = 7;
			card.Count = 1;
			player.Save();
			RereadPlayerPrefs();
			// Zeroing the card before Reload means the count of 1 checked below can only come from
			// the saved data.
			card.Count = 0;
			FPlayerData loaded = Reload();
			Assert.Equal(1000, loaded.Coins);
			Assert.Equal(7, loaded.Tokens);
			Assert.Equal(1, card.Count);
		}
		finally
		{
			Restore(saved);
		}
	}

	[Fact]
	public void HostReportsBadCommandsAndGoesOn()
	{
		Game.ToMainMenu();
		// The output holds three command lists for the bad commands, and the slider and label
		// messages for the last two show the run went on after each error.
		string said = Game.Run("frames", "wait x", "key Nope", "slide MainMenu 0.5", "type MainMenu hi");
		Assert.Equal(3, Regex.Matches(said, "Commands: ").Count);
		Assert.Contains("No slider on 'MainMenu'", said);
		Assert.Contains("No label on 'MainMenu'", said);
	}

	[Fact]
	public void LogLinesReachTheLogFileAndUserConfigIsReadAgain()
	{
		Game.ToMainMenu();
		// With true the line also reaches the output Game.Run returns; both lines then sit in the
		// log file in order.
		Assert.Contains("test: to both", Game.Run(() => FApp.Log("test: to both", true)));
		FApp.Log("test: to the file");
		Assert.Contains("test: to both\ntest: to the file\n", FApp.ReadLog());

		File.WriteAllText(FApp.UserConfigFilename, "NumSessionsBeforeRatingRequest = 9\n");
		// ConfigSaved reads the user file again: 9 while it exists, back to 5 once it is deleted.
		FApp.ConfigSaved();
		Assert.Equal(9, FConfig.NumSessionsBeforeRatingRequest);
		File.Delete(FApp.UserConfigFilename);
		FApp.ConfigSaved();
		Assert.Equal(5, FConfig.NumSessionsBeforeRatingRequest);
	}

	[Fact]
	public void UtilitiesHashTrimShuffleFindAndDump()
	{
		Assert.Equal("a9993e364706816aba3e25717850c26c9cd0d89d", FUtil.SHA1HashToString("abc"));
		// TrimPrefix keeps what follows the prefix even when it sits mid-path, and gives an empty
		// string when the prefix is absent.
		Assert.Equal("Coin", FUtil.TrimPrefix("Prefabs/Collectables/Coin", "Collectables/"));
		Assert.Equal(string.Empty, FUtil.TrimPrefix("Coin", "Gibs/"));

		FRandom saved = FApp.Random;
		List<int> list = Enumerable.Range(0, 20).ToList();
		// The seeded generator makes the shuffle repeatable; the shared one is put back before any
		// assert can fail and skip it.
		FApp.Random = new FRandom(1);
		FUtil.Shuffle(list, 1);
		FApp.Random = saved;
		// With 1 as second argument the first element stays at 0 while the rest is reordered,
		// still holding every value once.
		Assert.Equal(0, list[0]);
		Assert.NotEqual(Enumerable.Range(0, 20), list);
		Assert.Equal(Enumerable.Range(0, 20), list.OrderBy(i => i));

		Assert.Equal("Coin", FUtil.SearchForPrefab("Coin").name);
		Assert.Equal("Gib", FUtil.SearchForPrefab("Gib").name);
		Assert.Null(FUtil.SearchForPrefab("Nothing"));

		GameObject room = Resources.Load("Prefabs/Rooms/RoomCoins") as GameObject;
		List<GameObject> found = new List<GameObject>();
		FUtil.FindChildrenRecursive(room, "Coin", found);
		FUtil.FindChildrenRecursive(room, "Nothing", found);
		Assert.Equal(3, found.Count);

		FMemDebug.DumpTextures();
		FMemDebug.DumpObjectCounts();
		string log = FApp.ReadLog();
		Assert.Contains("Total pixel count: ", log);
		Assert.Matches("   UnityEngine.GameObject: [0-9]+", log);
	}

	[Fact]
	public void LootPicksByWeightFromItsFloorsAndNestsTables()
	{
		XmlDocument doc = new XmlDocument();
		// Count 200 draws from weights 3 Coin, 1 nothing and 4 table N, which needs floor 2. On
		// floor 1 only 3 of 4 weight gives coins, about 150; on floor 2 the weights sum to 8, so
		// about 75 coins and 100 draws of N giving 1 or 2 tokens each.
		doc.LoadXml("<Loot><LootTable Name='T' Count='200'><Entry Prefab='Coin' Weight='3'/><Entry Weight='1'/>"
			+ "<Entry Table='N' Weight='4' MinFloor='2'/></LootTable><LootTable Name='N' MinCount='1' MaxCount='2'><Entry Prefab='Token'/></LootTable></Loot>");
		FLootTableManager manager = new FLootTableManager();
		Assert.True(manager.LoadXml(doc.DocumentElement));
		FLootTable table = manager.GetLootTable("T");
		Game.ToMainMenu();
		FWorld world = new GameObject("LootWorld").AddComponent<FWorld>();
		try
		{
			world.FloorBeingGenerated = 1;
			List<GameObject> low = new List<GameObject>();
			table.Evaluate(low, new FRandom(4));
			Assert.All(low, o => Assert.Equal("Coin", o.name));
			Assert.InRange(low.Count, 130, 170);

			world.FloorBeingGenerated = 2;
			List<GameObject> high = new List<GameObject>(), again = new List<GameObject>();
			table.Evaluate(high, new FRandom(4));
			table.Evaluate(again, new FRandom(4));
			Assert.Equal(high, again);
			int tokens = high.Count(o => o.name == "Token");
			Assert.InRange(tokens, 100, 200);
			Assert.InRange(high.Count - tokens, 50, 100);
		}
		finally
		{
			Object.DestroyImmediate(world.gameObject);
		}
	}

	[Fact]
	public void PaymentNeedsEnoughOfTheCurrencyAndCardsDiscount()
	{
		FPlayerData player = FApp.CurrentPlayerData;
		FUpgrade bargain = FApp.UpgradeManager.GetUpgrade("BargainCard");
		string saved = Snapshot();
		try
		{
			player.Coins = 100;
			player.Tokens = 2;
			// Each failing payment leaves both balances untouched; Money can't be paid even for 0.
			Assert.False(player.PayCost(FPlayerData.Currency.Coin, 101, false));
			Assert.False(player.PayCost(FPlayerData.Currency.Token, 3, false));
			Assert.False(player.PayCost(FPlayerData.Currency.Money, 0, false));
			Assert.Equal(100, player.Coins);
			Assert.Equal(2, player.Tokens);
			Assert.True(player.PayCost(FPlayerData.Currency.Coin, 100, false));
			Assert.Equal(0, player.Coins);

			FUpgrade speed = FApp.UpgradeManager.GetUpgrade("SpeedCard");
			bargain.Count = 0;
			Assert.Equal(200, player.GetDiscountedCost(speed, 200));
			bargain.Count = 1;
			// One BargainCard takes 10 percent off: 200 becomes 180.
			Assert.Equal(180, player.GetDiscountedCost(speed, 200));
		}
		finally
		{
			Restore(saved);
		}
	}

	[Fact]
	public void ClearingAllButPurchasesKeepsTheBankOnly()
	{
		FPlayerData player = FApp.CurrentPlayerData;
		string saved = Snapshot();
		try
		{
			player.Coins = 50;
			player.Tokens = 3;
			player.ExtraLives = 2;
			player.FrankFanClub = true;
			player.ResetTutorial(false);
			FApp.UpgradeManager.GetUpgrade("SpeedCard").Count = 1;
			player.Save();
			Game.ToMainMenu();
			Assert.Contains("OptionScreen/ButtonClearData/", Game.Run("press MainMenu ButtonOptions", "show OptionScreen"));
			Assert.Contains("Dialog/ButtonYes/Label: Yes", Game.Run("press OptionScreen ButtonClearData", "show OkPanel"));
			Game.Run("press OkPanel ButtonOk");
			FPlayerData loaded = Reload();
			Assert.Equal(new object[] { 50, 3, 2, true, true }, new object[] { loaded.Coins, loaded.Tokens, loaded.ExtraLives, loaded.FrankFanClub, loaded.FirstGameTutorial });
			Assert.Equal(0, FApp.UpgradeManager.GetUpgrade("SpeedCard").Count);

			player.ClearAll();
			loaded = Reload();
			Assert.Equal(new object[] { 0, 0, 0, false }, new object[] { loaded.Coins, loaded.Tokens, loaded.ExtraLives, loaded.FrankFanClub });

			player.Coins = 50;
			player.Save();
			// A DataVersion of 0 makes the save look out of date; once the warning is confirmed
			// and 30 frames pass, the 50 coins are gone.
			PlayerPrefs.SetInt("DataVersion", 0);
			player.Load();
			Game.ToMainMenu();
			Assert.Contains("Data is out of date!", Game.Run("show OkPanel", "press OkPanel ButtonOk", "frames 30"));
			Assert.Equal(0, player.Coins);
		}
		finally
		{
			Restore(saved);
			Game.ToMainMenu();
		}
	}

	[Fact]
	public void StatsCountTheirKindAndQuestsCompleteInOrder()
	{
		Dictionary<string, FStat> stats = FApp.StatManager.Stats;
		FQuestManager quests = FApp.QuestManager;
		string saved = Snapshot();
		try
		{
			// Stats and quests start from zero so the counts below come only from these events.
			foreach (FStat stat in stats.Values)
			{
				stat.Value = 0;
			}
			for (FQuest q = quests.GetQuest(0); q != null; q = quests.GetQuest(q.ID + 1))
			{
				q.Complete = false;
			}
			GameObject magnetCoin = FObjectManager.GetObject("CoinAutoMagnet");
			FApp.StatManager.Event(magnetCoin, FStat.StatAction.Collect);
			Object.DestroyImmediate(magnetCoin);
			FApp.StatManager.Event(Resources.Load("Prefabs/Collectables/Token") as GameObject, FStat.StatAction.Collect, 2);
			FApp.StatManager.Event(null, FStat.StatAction.Collect);
			FApp.StatManager.StringEvent("RocketCard", FStat.StatAction.HaveCard, 1);
			// The magnet coin counts as a coin and the token counts 2, while the null event and
			// the RocketCard card event add to none of the four.
			Assert.Equal(new[] { 1, 2, 0, 0 }, new[] { "CoinsCollected", "TokensCollected", "ChestsOpened", "HaveSpeedCard" }.Select(s => stats[s].Value));

			stats["GamesPlayed"].Value = 10;
			stats["CoinsCollected"].Value = 99;
			// At 99 coins CoinHoarder is current and Veteran stays incomplete despite 10 games; at
			// 100, FirstCard becomes current and FirstGame reads complete.
			quests.PickCurrentQuest();
			Assert.Equal("CoinHoarder", quests.CurrentQuest.Name);
			Assert.False(quests.GetQuest("Veteran").Complete);
			stats["CoinsCollected"].Value = 100;
			quests.PickCurrentQuest();
			Assert.Equal("FirstCard", quests.CurrentQuest.Name);
			Assert.True(quests.GetQuest("FirstGame").Complete);
		}
		finally
		{
			Restore(saved);
		}
	}

	[Fact]
	public void RandomRangesIncludeOrExcludeTheirMax()
	{
		FRandom random = new FRandom(9);
		HashSet<int> ints = new HashSet<int>(), exclusive = new HashSet<int>();
		HashSet<uint> uints = new HashSet<uint>();
		for (int i = 0; i < 200; i++)
		{
			ints.Add(random.RangeInt(-1, 1));
			exclusive.Add(random.RangeIntExclusive(-1, 1));
			uints.Add(random.RangeUInt(5, 6));
			Assert.InRange(random.RangeFloat(1f, 2f), 1f, 2f);
		}
		// RangeInt and RangeUInt include their max, RangeIntExclusive leaves it out, and
		// RangeInt(4, 4) gives 4.
		Assert.Equal(new[] { -1, 0, 1 }, ints.OrderBy(i => i));
		Assert.Equal(new[] { -1, 0 }, exclusive.OrderBy(i => i));
		Assert.Equal(new uint[] { 5, 6 }, uints.OrderBy(i => i));
		Assert.Equal(4, random.RangeInt(4, 4));
	}
}
