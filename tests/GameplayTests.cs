/*
 * Plays real games as a new player through typed host commands and frame steps, then checks the
 * world, the HUD text, the log and the audio sources. Each game test goes through Play, which
 * opens its own save folder and fails the test on any logged error. Small helpers read back state:
 * Die steps frames until the world stops, Log keeps only the current level's lines, and Count and
 * Sounds search every live object, inactive ones too, before filtering. Some tests also replace
 * shared statics (seed, loot tables, culture, screen width) and put them back before they end.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class GameplayTests
{
	static FPlayerData Data => FApp.CurrentPlayerData;
	static FHero Hero => FApp.Hero;
	static float X => Hero.transform.position.x;

	// A game of a new player (test gets what Play showed).
	static void Play(Action<string> test)
	{
		// Three frames after the load screen is shown let the level finish building before the
		// test body runs.
		Game.NewPlayer(() => test(Game.Run("press MainMenu ButtonPlay", "show LoadScreen", "frames 3")));
	}

	// Runs until the hero dies on the level's spikes; what the death bar shows then.
	static string Die()
	{
		// The cap of 7200 frames stops the test from hanging if the hero never dies; the loop ends
		// as soon as the world is no longer active.
		for (int i = 0; i < 7200 && FApp.World.Active; i++)
		{
			Game.Run("frames 1");
		}
		return Game.Run("show ButtonBar");
	}

	// What the game logged since the level started.
	static string Log()
	{
		string log = FApp.ReadLog();
		// Cutting at the last "Level started" drops lines from earlier games in the same log.
		return log.Substring(log.LastIndexOf("Level started"));
	}

	static int Seconds()
	{
		// The "0:" prefix adds an hour field, so a time shown as "1:05" parses as "0:1:05", which
		// is 65 seconds.
		return (int)TimeSpan.Parse("0:" + FApp.World.GetGameTimeString()).TotalSeconds;
	}

	static int Count(string name)
	{
		// FindObjectsOfTypeAll also returns inactive objects and assets, so only objects active in
		// the scene are counted.
		return Resources.FindObjectsOfTypeAll(typeof(Transform)).Count(t => t.name == name && ((Transform)t).gameObject.activeInHierarchy);
	}

	// The playing sources of a clip.
	static AudioSource[] Sounds(string clip)
	{
		return Resources.FindObjectsOfTypeAll(typeof(AudioSource)).Cast<AudioSource>().Where(a => a.isPlaying && a.clip.name == clip).ToArray();
	}

	static AudioSource Sound(string clip)
	{
		return Sounds(clip).FirstOrDefault();
	}

	[Fact]
	public void LevelBuildsRoomsWithLootAndFollowsTheHero()
	{
		Play(load =>
		{
			List<string> tips = FApp.TextNuggetManager.GetNuggets("Tip");
			// The load screen's show output writes newlines as "\n", so tips are escaped the same
			// way before they are searched for.
			int tip = tips.FindIndex(t => load.Contains("LoadScreen/Tip: " + t.Replace("\n", "\\n") + "\n"));
			Assert.True(tip >= 0);
			// The next tip is the one after the shown one, wrapping to the first at the end of the
			// list.
			Assert.Equal(tips[(tip + 1) % tips.Count], FTipManager.GetNextTip());
			Assert.Equal(4, FApp.World.Floors.Count);
			foreach (string part in new[] { "Floor/Ground", "Wall/BackWall", "Ledge/Ledge" })
			{
				Assert.NotNull(GameObject.Find("Floor0/RoomStart(Clone)/" + part));
			}
			int loot = 0;
			foreach (FSpawnByLootTable spawner in FApp.World.GetFloor(1).GetComponentsInChildren<FSpawnByLootTable>(true))
			{
				// Each spawner is deactivated once it has placed its loot; the clones sit beside
				// it under the same parent.
				Assert.False(spawner.gameObject.activeSelf);
				foreach (Transform t in spawner.transform.parent)
				{
					if (t.name.EndsWith("(Clone)") && t.GetComponent<FCollectable>() != null)
					{
						// Each clone must lie on exactly one target, at its position plus any
						// offset its FLootTargetInfo gives.
						Assert.Single(spawner.Targets, g => g.transform.position + (g.GetComponent<FLootTargetInfo>()?.GetOffset() ?? Vector3.zero) == t.position);
						loot++;
					}
				}
			}
			Assert.True(loot > 0);
			float x = X;
			Game.Run("frames 30");
			// Thirty frames move the hero about three units, checked to one decimal place.
			Assert.Equal(x + 3, X, 1);
			Game.Run("frames 90");
			Vector3 camera = FApp.Camera.transform.position;
			// The camera stays ahead of the hero by one to five units, at a height of about 3.
			Assert.InRange(camera.x - X, 1, 5);
			Assert.Equal(3, camera.y, 1);
			Assert.Equal(new Vector3(X, 0, 1.95f), GameObject.Find("Frank(Clone)/BlobShadow").transform.position);
		});
	}

	[Fact]
	public void PauseAndDeathBarsShowTheRun()
	{
		Play(_ =>
		{
			// Paused, the game screen shows the floor and how far the bomb power has charged.
			string paused = Game.Run("key Mouse0", "press GameScreen ButtonPause", "show GameScreen");
			Assert.Contains("PauseText: Game Paused on Floor 1", paused);
			Assert.Contains("NukeProgressText: Bomb Power at 10%", paused);
			float x = X;
			// While paused the hero does not move, and leaving mid-game asks for confirmation
			// first.
			Assert.Contains("Title: Your game is still alive!", Game.Run("frames 30", "press ButtonBar ButtonMainMenu", "show OkPanel"));
			Assert.Equal(x, X);
			FUIScreenFade fade = FApp.HUD.GameScreen.ButtonBar.ScreenFade;
			Assert.Equal(FApp.HUD.GameScreen.ButtonBar.NormalFadeAlpha, fade.GetComponent<UISprite>().alpha);
			// Cancel keeps the game; the second pause press resumes it, and after four seconds the
			// hero has moved and the fade is gone.
			Game.Run("press OkPanel ButtonCancel", "press GameScreen ButtonPause", "wait 4");
			Assert.True(X > x);
			Assert.False(fade.gameObject.activeSelf);
			string dead = Die();
			Assert.Contains("DeathText: Game Over", dead);
			Assert.Contains("DeathStatFloor: Flr " + Hero.GetGranularFloor().ToString("F2") + "\n", dead);
			string log = Log();
			// The coins shown are the total in the last "Coins +n = total" log line before the
			// hero died.
			Assert.Contains("DeathStatCoins: " + Regex.Matches(log.Substring(0, log.IndexOf("Hero died")), "Coins \\+\\d+ = (\\d+)").Last().Groups[1].Value + "\n", dead);
			Assert.Contains("DeathStatDistance: " + Mathf.FloorToInt(Hero.HorizontalDistanceTravelled) + " m", dead);
			Assert.Contains("DeathStatTime: " + FApp.World.GetGameTimeString(), dead);
			Assert.Contains("Hero damage 1 from Spikes", Log());

			// the hero turned at each elevator; the floors above it are built
			Assert.Equal(Hero.FloorID % 2 == 0 ? 1 : -1, Hero.HorizontalDirection.x);
			// Three floors are built beyond the one the hero reached.
			Assert.Equal(Hero.FloorID + 3, FApp.World.Floors.Count);
			Game.Run("press ExtraLifeBar ButtonStore");
			Assert.True(FApp.HUD.BonusCardScreen.On);
			FWorld world = FApp.World;
			int coins = Hero.Coins + Hero.PiggyBankCoins;
			Assert.True(Hero.PiggyBankCoins >= 10);
			Game.Run("press BonusCardScreen ButtonBack", "press ExtraLifeBar ButtonPlayAgain", "frames 3");
			Assert.NotSame(world, FApp.World);
			// Playing again starts a new world and adds the held coins and the piggy bank to the
			// saved coins.
			Assert.Equal(coins, Data.Coins);
		});
	}

	[Fact]
	public void ExtraLifeContinuesOncePerGameAndIsSoldForTokens()
	{
		// Seed 1 fixes the level this game builds; it is set back to -1 once the game has started,
		// so it applies to this level only.
		FApp.NextLevelSeed = 1;
		Play(_ =>
		{
			FApp.NextLevelSeed = -1;
			Die();
			// The Continue button appears half a second after the death.
			Assert.Contains("ExtraLifeBar/ButtonContinue/Label: Continue", Game.Run("wait 0.5", "show ExtraLifeBar"));
			Data.ExtraLives = 0;
			Data.Tokens = 0;
			// With no extra life and no tokens, Continue explains what is needed, and OK opens the
			// store.
			Assert.Contains("Title: You need an Extra Life Zap", Game.Run("press ExtraLifeBar ButtonContinue", "show OkPanel"));
			Game.Run("press OkPanel ButtonOk");
			Assert.True(FApp.HUD.BonusCardScreen.On);
			Data.Tokens = 7;
			string pop = Game.Run("press BonusCardScreen ButtonBack", "press ExtraLifeBar ButtonContinue", "show POPPanel");
			Assert.Contains("POPPanel/BuyText: Buy an Extra Life Zap.", pop);
			// Seven tokens pay the cost of five, which leaves the 2 checked below.
			Assert.Contains("POPPanel/CurrencyCost: 5", pop);
			float x = X;
			Game.Run("press POPPanel ButtonBuy", "wait 4");
			Assert.Equal(2, Data.Tokens);
			// The bought life is used at once, so none is left and the hero moves on.
			Assert.Equal(0, Data.ExtraLives);
			Assert.True(X != x);

			// the start room comes again on the fifth floor with an extra life; it can't bring the hero back twice
			Die();
			// Even when holding an extra life, a second continue in the same game is refused: the
			// life stays, the world ends and the log reports game over.
			Assert.Equal(1, Data.ExtraLives);
			Game.Run("wait 0.5", "press ExtraLifeBar ButtonContinue", "wait 4");
			Assert.True(Data.ExtraLives > 0);
			Assert.False(FApp.World.Active);
			Assert.Contains("Hero resurrected, 0 extra lives left", Log());
			Assert.Contains("Game over (Death)", Log());
		});
	}

	[Fact]
	public void CollectablesPayTheHero()
	{
		Play(_ =>
		{
			// the start room's collectables, then the chest's loot flying out on parabolas
			for (int i = 0; i < 600 && GameObject.Find("TreasureChestLoot0") == null; i++)
			{
				Game.Run("frames 1");
			}
			GameObject loot = GameObject.Find("TreasureChestLoot0");
			FCollectableCoin[] pieces = Resources.FindObjectsOfTypeAll(typeof(FCollectableCoin)).Cast<FCollectableCoin>().Where(c => c.gameObject.activeInHierarchy && c.name.StartsWith("TreasureChestLoot")).ToArray();
			// Ten coins from the start room are in the piggy bank by the time the chest's loot
			// appears, about 12 to 13 seconds in.
			Assert.Equal(10, Hero.PiggyBankCoins);
			Assert.Equal(9, Hero.Speed);
			Assert.InRange(Seconds(), 12, 13);
			Assert.Null(GameObject.Find("KeySpawner/Key(Clone)"));

			// each piece of the chest's loot pays once (the hero held where nothing else is in reach)
			int coins = Hero.Coins, tokens = Data.Tokens;
			float run = Hero.RunSpeed;
			// A run speed of zero holds the hero in place while the loot flies, so only the
			// chest's pieces can be collected.
			Hero.RunSpeed = 0;
			Game.Run("frames 10");
			// Ten frames in, the loot is still rising and cannot be picked up yet.
			Assert.True(loot.transform.position.y > 1.5f);
			Assert.False(loot.GetComponent<FCollectable>().IsCollectable);
			Game.Run("wait 2");
			Hero.RunSpeed = run;
			// Coins and tokens gained equal the sums carried by the loot pieces, so each piece
			// paid exactly once.
			Assert.Equal(new[] { pieces.Sum(c => c.CoinAmount), pieces.Sum(c => c.TokenAmount) }, new[] { Hero.Coins - coins, Data.Tokens - tokens });

			// the trail on the ground is collected, the one above the ledge missed: its pieces die in turn from the first
			for (int i = 0; i < 600 && !Log().Contains("Treasure trail missed"); i++)
			{
				Game.Run("frames 1");
			}
			Game.Run("frames 2");
			Assert.Contains("Treasure trail complete", Log());
			// The first high piece is already gone while the third is still there.
			Assert.Equal(new[] { 0, 1 }, new[] { Count("HighPiece0"), Count("HighPiece2") });
			Game.Run("frames 30");
			Assert.Equal(0, Count("HighPiece1") + Count("HighPiece2") + Count("TrailPiece4"));

			// the three bonus coins burst the crate
			Game.Run("wait 4");
			Assert.Null(GameObject.Find("TreasureChestLoot0"));
			Assert.True(Count("Gib(Clone)") > 0);

			// an aggregator past its count sends its message no more
			GameObject bonus = new GameObject("Bonus");
			int sent = 0;
			FObjectManager.GetEventHandler(bonus).GetObject += () => ++sent;
			FGameplayEventAggregator aggregator = bonus.AddComponent<FGameplayEventAggregator>();
			aggregator.TriggerMode = FGameplayEventAggregator.TriggerModes.Collect;
			aggregator.CompleteCount = 1;
			aggregator.RecipientMethod = "OnGetObject";
			aggregator.Objects = new[] { new GameObject("A"), new GameObject("B") };
			// One frame lets the aggregator set itself up; the event handler fetched from each
			// object below is the one it added.
			Game.Run("frames 1");
			foreach (GameObject o in aggregator.Objects)
			{
				o.GetComponent<FGameplayEventHandler>().OnCollect(o);
			}
			Assert.Equal(1, sent);

			// every coin and token collected counts, the chest's loot too (the trail's reward is no coin collected); the quest completes in play
			string paused = Game.Run("press GameScreen ButtonPause", "wait 3", "show QuestSummaryBar");
			Dictionary<string, FStat> stats = FApp.StatManager.Stats;
			// One chest opened; the coins collected leave out the 25 that the trail paid, and
			// every token counts.
			Assert.Equal(new[] { 1, Hero.Coins - 25, Data.Tokens }, new[] { stats["ChestsOpened"].Value, stats["CoinsCollected"].Value, stats["TokensCollected"].Value });
			Assert.Contains("Text: The Crypt: Play your first game (Complete!)", paused);
			Game.Run("press GameScreen ButtonPause", "wait 3");

			// a coin in reach behind a wall is left; once the wall is gone, it is taken within 0.2 s while it stays in reach
			Transform collector = GameObject.Find("Frank(Clone)/Collector").transform;
			GameObject wall = new GameObject("Wall");
			wall.AddComponent<BoxCollider>().size = new Vector3(0.2f, 3, 2);
			wall.transform.parent = collector;
			// The wall sits at 0.7, halfway between the collector and the coin placed at 1.4.
			wall.transform.localPosition = new Vector3(0.7f, 0, 0);
			GameObject coin = FObjectManager.GetObject("Coin", false, collector.position + new Vector3(1.4f, 0, 0));
			// Parenting the coin to the collector keeps it in reach however the hero moves.
			coin.transform.parent = collector;
			Vector3 held = coin.transform.localPosition;
			Game.Run("wait 1");
			Assert.Equal(held, coin.transform.localPosition);
			UnityEngine.Object.Destroy(wall);
			Game.Run("wait 0.2");
			Assert.NotEqual(held, coin.transform.localPosition);

			// the potion saves the hero once
			Hero.QueueDamage(Hero.MaxHealth, null, "Hurt", "Stomp");
			// The first lethal hit is absorbed and the world stays active; the second one ends the
			// game.
			Game.Run("frames 2");
			Assert.True(FApp.World.Active);
			Hero.QueueDamage(Hero.MaxHealth, null, "Hurt", "Stomp");
			Game.Run("frames 2");
			Assert.False(FApp.World.Active);
		});
	}

	[Fact]
	public void StompBurstsTheCrateIntoGibsAndMagnetCoins()
	{
		Play(_ =>
		{
			GameObject magnet = FObjectManager.GetObject("CoinAutoMagnet");
			// A magnet coin comes without a collider and does not start its parabola by itself.
			Assert.Null(magnet.collider);
			Assert.True(magnet.GetComponent<FCollectable>().AutoMagnetMode);
			Assert.False(magnet.GetComponent<FParabolicMotion>().InitOnStart);
			UnityEngine.Object.Destroy(magnet);
			Assert.Equal(GameObject.Find("TokenSpawner").transform.position, GameObject.Find("TokenSpawner/Token(Clone)").transform.position);
			// The tap makes the hero stomp the crate, which releases one to three magnet coins.
			Game.Run("key Mouse0");
			int flying = Count("CoinAutoMagnet(Clone)");
			Assert.InRange(flying, 1, 3);
			Game.Run("frames 120");
			Assert.InRange(Count("Gib(Clone)"), 6, 10);
			// Two seconds later every magnet coin has reached the hero and each one paid.
			Assert.Equal(0, Count("CoinAutoMagnet(Clone)"));
			Assert.True(Hero.Coins >= flying);
		});
	}

	[Fact]
	public void GibQueueSpawnsTwoAFrameAndDropsLateOnes()
	{
		Play(_ =>
		{
			GameObject gib = (GameObject)Resources.Load("Prefabs/Gibs/Gib");
			for (int i = 0; i < 40; i++)
			{
				// Forty gibs queued in one frame; at most two a frame are spawned.
				FGibManager.Spawn(gib, Vector3.zero, Vector3.zero, 1, 1, 0);
			}
			Assert.Equal(2, Count("Gib(Clone)"));
			Game.Run("frames 1");
			Assert.Equal(2, Count("Gib(Clone)"));
			Game.Run("frames 1");
			Assert.Equal(4, Count("Gib(Clone)"));

			// what waited more than a quarter second is dropped
			Game.Run("frames 30");
			// Only 32 of the 40 ever appear: the rest waited past a quarter second and were
			// dropped.
			Assert.Equal(32, Count("Gib(Clone)"));
		});
	}

	[Fact]
	public void SoundsFollowTheGame()
	{
		Play(_ =>
		{
			Game.Run("frames 200");
			// After 200 frames the ambient loop and the level theme play at half volume, with a
			// torch's sound on.
			Assert.Equal(0.5f, Sound("AmbientLevel").volume);
			Assert.NotNull(Sound("TorchExist"));
			Assert.Equal(0.5f, Sound("LevelTheme").volume);
			Game.Run("frames 120");
			Assert.Null(Sound("TorchExist"));

			// the pause theme comes in as the level theme fades out
			Game.Run("press GameScreen ButtonPause", "frames 30");
			// Thirty frames into the pause the level theme is fading and the pause theme has not
			// started yet.
			Assert.InRange(Sound("LevelTheme").volume, 0.01f, 0.45f);
			Assert.Null(Sound("PauseTheme"));
			Game.Run("frames 60");
			Assert.Null(Sound("LevelTheme"));
			Game.Run("press ButtonBar ButtonOptions", "slide EffectVolume 0.4", "slide MusicVolume 0.2");
			// The ambient loop follows the music slider (0.2), not the effect slider (0.4).
			Assert.Equal(0.2f, Sound("AmbientLevel").volume, 3);
			Assert.Equal(0.2f, Sound("PauseTheme").volume, 3);
			// Quitting through the OK panel removes the world and stops the level sounds.
			Game.Run("press OptionScreen ButtonBack", "press ButtonBar ButtonMainMenu", "press OkPanel ButtonOk", "wait 1.5");
			Assert.Null(FApp.World);
			Assert.Same(FApp.HUD.MainMenu, FApp.HUD.TopScreen);
			Assert.True(FApp.HUD.MainMenu.On);
			Assert.Null(Sound("AmbientLevel"));
		});
	}

	[Fact]
	public void SmallComponentsDoTheirPart()
	{
		Play(_ =>
		{
			Transform fan = GameObject.Find("Floor0/RoomCoins(Clone)/Fan").transform;
			Quaternion spin = fan.rotation;
			Assert.Null(GameObject.Find("TrailPiece0"));
			Game.Run("frames 120");
			Assert.NotNull(GameObject.Find("TrailPiece0"));
			// A relative rotation whose z part has magnitude 1 is a half turn about z, since z =
			// sin(θ/2).
			Assert.Equal(1, Mathf.Abs((Quaternion.Inverse(spin) * fan.rotation).z), 3);
			Assert.Equal(0.5f, GameObject.Find("Floor0/RoomCoins(Clone)/Door").animation["Open"].time);
			// The graph's private frame-time buffer is read by reflection: 100 entries, each equal
			// to the frame time.
			CircularBuffer<float> frameTimes = (CircularBuffer<float>)typeof(FFPSGraph).GetField("mFrameTimes", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(GameObject.Find("FPSGraph").GetComponent<FFPSGraph>());
			Assert.Equal(100, frameTimes.Size);
			Assert.All(frameTimes, t => Assert.Equal(Time.deltaTime, t, 4));
			Assert.Equal(new Vector2(0.25f, 1), GameObject.Find("Floor0/RoomStart(Clone)/Torch").GetComponent<MeshFilter>().mesh.uv[2]);
			FSimpleSpriteAnim anim = ScriptableObject.CreateInstance<FSimpleSpriteAnim>();
			anim.NumFrames = 4;
			anim.UpdateInfo();
			// Four frames sampled at eight evenly spaced midpoints give each frame twice, in
			// order.
			Assert.Equal(new[] { 0, 0, 1, 1, 2, 2, 3, 3 }, Enumerable.Range(0, 8).Select(i => anim.GetFrameForWrappedTime(anim.TotalTime * (i + 0.5f) / 8)));
			// The audio listener follows the camera to within 0.2.
			Assert.InRange(Vector3.Distance(FApp.Camera.transform.position, FApp.Listener.transform.position), 0, 0.2f);
		});

		// the atlas and its split texture of the screen's width
		FAtlasSelector boot = GameObject.Find("AtlasSelector").GetComponent<FAtlasSelector>();
		int width = Screen.width;
		try
		{
			// Each screen width picks a resolution mode and matching atlas and font; the split
			// texture's width grows with the mode (1, 2 and 4).
			foreach ((int w, string mode, int size) in new[] { (320, "SD", 1), (800, "HD", 2), (width, "HD2", 4) })
			{
				Screen.width = w;
				// Creating a copy runs the selector's choice for the current width; the copy is
				// removed right after.
				UnityEngine.Object.Destroy(UnityEngine.Object.Instantiate(boot.gameObject));
				Assert.Equal(mode, FApp.ResolutionMode.ToString());
				Assert.Same(((GameObject)Resources.Load("UI/" + mode + "/GameAtlas")).GetComponent<UIAtlas>(), boot.ReferenceAtlasGame.replacement);
				Assert.Same(((GameObject)Resources.Load("UI/" + mode + "/GameFont")).GetComponent<UIFont>(), boot.ReferenceFontGame.replacement);
				Texture2D texture = (Texture2D)boot.ReferenceAtlasGame.spriteMaterial.mainTexture;
				Assert.Equal(size, texture.width);
				Assert.Equal(128, texture.GetPixels32()[0].a);
			}
		}
		finally
		{
			// The screen width is shared, so it is put back even if an assert fails.
			Screen.width = width;
		}
	}

	[Fact]
	public void RestrictedLootTargetsTakeOnlyWhatTheyAllow()
	{
		FLootTableManager saved = FApp.LootTableManager;
		Play(_ =>
		{
			XmlDocument doc = new XmlDocument();
			// A table of 40 picks from coins and tokens, loaded in place of the game's loot
			// tables.
			doc.LoadXml("<LootTables><LootTable Name='Mix' Count='40'><Entry Prefab='Coin'/><Entry Prefab='Token'/></LootTable></LootTables>");
			FApp.LootTableManager = new FLootTableManager();
			FApp.LootTableManager.LoadXml(doc.DocumentElement);
			GameObject room = new GameObject("LootRoom");
			FSpawnByLootTable spawner = Build.Add<FSpawnByLootTable>(room, "Loot");
			spawner.LootTableName = "Mix";
			spawner.Targets = new GameObject[4];
			for (int i = 0; i < 4; i++)
			{
				spawner.Targets[i] = Build.Obj("Target" + i, room);
				spawner.Targets[i].transform.position = new Vector3(i, 0, 0);
			}
			FLootTargetInfo tokens = spawner.Targets[1].AddComponent<FLootTargetInfo>();
			tokens.AllowedPrefabs = new[] { "Token" };
			tokens.Offset = Vector3.up;
			// Target 3 allows only a prefab the table never gives, so it gets nothing.
			spawner.Targets[3].AddComponent<FLootTargetInfo>().AllowedPrefabs = new[] { "Health" };
			spawner.OnRoomInstantiated();
			Game.Run("frames 1");
			// The game's manager is put back after one frame, once the spawner has placed its
			// loot.
			FApp.LootTableManager = saved;
			Transform[] loot = room.GetComponentsInChildren<FCollectable>().Select(c => c.transform).ToArray();
			// Targets 0 and 2 take any loot, target 1 gets a token raised by its offset, and
			// target 3 stays empty.
			Assert.Equal(new[] { new Vector3(0, 0, 0), new Vector3(1, 1, 0), new Vector3(2, 0, 0) }, loot.Select(t => t.position).OrderBy(p => p.x));
			Assert.Equal("Token(Clone)", loot.Single(t => t.position.y == 1).name);
			Assert.False(spawner.gameObject.activeSelf);
		});
	}

	/// <summary>
	/// Builds a sound set from the given Sound elements, with the select string as the set's
	/// attributes.
	/// </summary>
	static FSoundSet Set(string sounds, string select = "")
	{
		XmlDocument doc = new XmlDocument();
		doc.LoadXml("<SoundSet " + select + ">" + sounds + "</SoundSet>");
		FSoundSet set = new FSoundSet();
		set.LoadXml(doc.DocumentElement);
		return set;
	}

	// the last letter of each clip played
	static string Picks(FSoundSet set, int count)
	{
		string picks = string.Empty;
		for (int i = 0; i < count; i++)
		{
			FAudioHelper sound = set.PlayAtPoint(Vector3.zero, 1, 1, false, false);
			picks += sound.audio.clip.name.Last();
			// Releasing each sound right away lets the next pick play.
			sound.Release();
		}
		return picks;
	}

	[Fact]
	public void SoundSetsPickInCycleShuffledOrByWeight()
	{
		const string every = "MinTimeBetweenPlays='0' SelectType=";
		// "Cycle" plays the sounds in their listed order and repeats.
		Assert.Equal("123123", Picks(Set("<Sound Name='Coin1'/><Sound Name='Coin2'/><Sound Name='Coin3'/>", every + "'Cycle'"), 6));
		string shuffled = Picks(Set("<Sound Name='Stomp1'/><Sound Name='Stomp2'/><Sound Name='Stomp3'/><Sound Name='Stomp4'/>", every + "'ShuffledCycle'"), 40);
		// Every block of four holds each sound once, and no block starts with the sound the
		// previous one ended with.
		for (int i = 0; i < 40; i += 4)
		{
			Assert.Equal("1234", string.Concat(shuffled.Substring(i, 4).OrderBy(c => c)));
			Assert.True(i == 0 || shuffled[i - 1] != shuffled[i]);
		}
		string random = Picks(Set("<Sound Name='BuyFail' Weight='3'/><Sound Name='BuyFail2'/>", every + "'Random'"), 400);
		// With weights 3 to 1, about 100 of the 400 picks end in "2"; 60 to 140 allows for chance.
		Assert.InRange(random.Count(c => c == '2'), 60, 140);

		// played again too soon, a set stays quiet
		FSoundSet once = Set("<Sound Name='Coin1'/>");
		Picks(once, 1);
		// Without a MinTimeBetweenPlays of zero, the set refuses to play again straight away.
		Assert.Null(once.PlayAtPoint(Vector3.zero));
	}

	[Fact]
	public void DataDecimalsReadAlikeInACommaLocale()
	{
		CultureInfo saved = CultureInfo.CurrentCulture;
		// German formatting uses a comma for decimals; every value below must still read "0.5" and
		// the like correctly.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try
		{
			FSoundPlaybackInfo sound = Set("<Sound Name='Coin1'/>", "Volume='0.5' Pitch='1.5'").PlaybackInfo;
			FBuff buff = FBuffManager.CreateFromXmlFile("Buffs").GetBuff("Speed");
			XmlDocument doc = new XmlDocument();
			doc.LoadXml("<Buff Name='Slow' Duration='2.5'/>");
			FBuff slow = new FBuff();
			Assert.True(slow.LoadXml(doc.DocumentElement));
			FConfig.ProcessString("GameTimeBetweenAds = 12.5");
			// Each entry comes from a different loader: sound set attributes, the Buffs file, a
			// buff element and the config parser.
			Assert.Equal(new[] { 0.5f, 1.5f, 1.5f, 2.5f, 12.5f }, new[] { sound.MaxVolume, sound.MaxPitch, buff.Effects[0].Value, slow.Duration, FConfig.GameTimeBetweenAds });
		}
		finally
		{
			CultureInfo.CurrentCulture = saved;
		}
	}

	[Fact]
	public void ExistSoundPlaysWhileReferenced()
	{
		Game.ToMainMenu();
		FSoundManager sounds = FApp.SoundManager;
		sounds.PlayExistSound("UI_InfoMenu_Resume");
		// Two plays and one stop leave one reference, and a single source keeps playing.
		sounds.PlayExistSound("UI_InfoMenu_Resume");
		sounds.StopExistSound("UI_InfoMenu_Resume");
		Game.Run("frames 30");
		Assert.Single(Sounds("MenuResume"));
		sounds.StopExistSound("UI_InfoMenu_Resume");
		Game.Run("frames 30");
		Assert.Null(Sound("MenuResume"));
		string said = Game.Run(() =>
		{
			sounds.StopExistSound("UI_InfoMenu_Resume");
			sounds.StopExistSound("Nothing");
		});
		// A third stop and an unknown name each print an error instead of throwing.
		Assert.Equal("Error: Exist sound over-released!\nError: Tried to remove ref on sound set that had none: Nothing\n", said);
		Game.ToMainMenu();
	}
}
