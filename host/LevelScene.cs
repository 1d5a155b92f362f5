/*
 * Registers factories that build the level's prefabs in code under resource paths, and builds the
 * level scene's camera, FPS graph, world and two elevators. Rooms come from shared helpers. Each
 * is 24 units wide, with ground, back wall and ledge parts and a four-target loot spawner, and
 * then gains crates, torches, coins, spawners or treasure trails at fixed local x positions. The
 * flame animation is made once in RegisterPrefabs and shared by every torch, and some room
 * factories load collectable prefabs by path, so both rely on RegisterPrefabs having run before
 * any room is built.
 */
using System;
using UnityEngine;
using B = Build;

// The level's prefabs (heroes, collectables, particles, gibs, rooms) and its scene "testgenerate2" (camera, FPS graph, world, elevators).
public static class LevelScene
{
	// the hero's own layer: the collector's line of sight (Layers.Default) passes through the hero
	const int cHeroLayer = 8;
	/// <summary>
	/// Shared by every torch. Torch reads it when a room is built, so it must be set up first, and
	/// RegisterPrefabs does that before registering any room.
	/// </summary>
	static FSimpleSpriteAnim sFlame;

	public static void RegisterPrefabs()
	{
		// the torches' flame: a sprite of the first frame of its atlas animation
		sFlame = ScriptableObject.CreateInstance<FSimpleSpriteAnim>();
		sFlame.Atlas = new Material();
		sFlame.Atlas.mainTexture = new Texture2D(128, 64);
		sFlame.NumFrames = 8;
		sFlame.FramesPerSecond = 16;
		// Called once the atlas, frame count and rate are set, and before any torch asks it for a
		// mesh.
		sFlame.UpdateInfo();

		// The number is each hero's RunSpeed: Frank runs at 6 and Wolfie at 7.
		Player.RegisterPrefab("Prefabs/Heroes/Frank", () => Hero("Frank", 6));
		Player.RegisterPrefab("Prefabs/Heroes/Wolfie", () => Hero("Wolfie", 7));
		Player.RegisterPrefab("Prefabs/Misc/CoinGrabGlitter", () => B.Obj("CoinGrabGlitter").AddComponent<ParticleSystem>().gameObject);
		Player.RegisterPrefab("Prefabs/Gibs/Gib", () =>
		{
			GameObject gib = B.Obj("Gib");
			gib.AddComponent<MeshRenderer>();
			gib.AddComponent<Rigidbody>();
			return gib;
		});

		// The coin keeps its component's default amounts; the other coin kinds zero CoinAmount so
		// they give only their own item.
		Collectable<FCollectableCoin>("Coin", c => { });
		Collectable<FCollectableCoin>("Token", c =>
		{
			c.CoinAmount = 0;
			c.TokenAmount = 1;
			c.CollectSoundSetName = "CoinCollect";
		});
		Collectable<FCollectableCoin>("Potion", c =>
		{
			c.CoinAmount = 0;
			c.HealthPotionAmount = 1;
		});
		Collectable<FCollectableCoin>("ExtraLife", c =>
		{
			c.CoinAmount = 0;
			c.ExtraLifeAmount = 1;
		});
		Collectable<FCollectableCoin>("PiggyBank", c =>
		{
			c.CoinAmount = 0;
			c.PiggyBankAmount = 10;
		});
		Collectable<FCollectableHealth>("Health", c => c.CollectSoundSetName = "CoinCollect");
		Collectable<FCollectableBuff>("Buff", c => c.BuffName = "Speed");
		Collectable<FCollectableKey>("Key", c => { });
		Collectable<FCollectableTime>("Time", c => c.Seconds = 10);
		Collectable<FCollectableTreasureChest>("TreasureChest", c =>
		{
			c.LootTableName = "ChestLoot";
			c.AnimateToTargetWhenCollected = false;
			c.DestroyWhenCollected = false;
			c.AutoMagnetLoot = true;
			// Five loot targets spaced 2 apart: x = -4 + 2i gives -4, -2, 0, 2 and 4, all at
			// height 1.
			c.Targets = new GameObject[5];
			for (int i = 0; i < c.Targets.Length; ++i)
			{
				c.Targets[i] = At(B.Obj("Target" + i, c.gameObject), -4 + 2 * i, 1);
			}
		});

		Player.RegisterPrefab("Prefabs/Rooms/RoomStart", () =>
		{
			// a crate to stomp at the start and two torches, both in view at first
			GameObject room = Room("RoomStart");
			Crate(room, -9);
			Torch(room, -8);
			Torch(room, 8);
			string[] items = { "Token", "Health", "Buff", "Key", "Time", "Potion", "PiggyBank", "TreasureChest" };
			for (int i = 0; i < items.Length; ++i)
			{
				FSpawner spawner = B.Add<FSpawner>(room, items[i] + "Spawner");
				// Loads the collectable factories registered above by path, so the eight names
				// must match theirs.
				spawner.Prefab = Resources.Load("Prefabs/Collectables/" + items[i]) as GameObject;
				// Spawners stand 2 apart starting from x = -8, so the eighth, TreasureChest, lands
				// at x = 6.
				At(spawner.gameObject, -8 + 2 * i, 1);
			}

			// an extra life when the start room comes again (from the fifth floor on)
			FSpawnByLootTable life = B.Add<FSpawnByLootTable>(room, "LifeLoot");
			life.LootTableName = "LifeLoot";
			// At x = 8, the same x as the room's right torch.
			life.Targets = new GameObject[] { At(B.Obj("Target", life.gameObject), 8, 1) };
			return room;
		});

		Player.RegisterPrefab("Prefabs/Rooms/RoomCoins", () =>
		{
			GameObject room = Room("RoomCoins");

			// collecting the three coins bursts the crate
			FGameplayEventAggregator bonus = B.Add<FGameplayEventAggregator>(room, "CoinBonus");
			bonus.TriggerMode = FGameplayEventAggregator.TriggerModes.Collect;
			// CompleteCount matches the three coins listed in Objects below.
			bonus.CompleteCount = 3;
			bonus.Recipient = Crate(room, 9);
			bonus.RecipientMethod = "StompNearby";
			// Each coin is an instance of the registered Coin prefab, placed at height 1.
			bonus.Objects = new GameObject[] { Coin(room, -2, 1), Coin(room, 0, 1), Coin(room, 4, 1) };

			FSpinZ fan = B.Add<FSpinZ>(room, "Fan");
			fan.Amount = 90;
			At(fan.gameObject, -6, 6);

			// a door held half open
			FFixAnimTime door = B.Add<FFixAnimTime>(room, "Door");
			At(door.gameObject, -10, 1).AddComponent<MeshRenderer>();
			// A one-second clip, so AnimTime 0.5 below holds the door halfway through it.
			Clip(door.gameObject, "Open", 1);
			door.AnimName = "Open";
			door.AnimTime = 0.5f;
			return room;
		});

		Player.RegisterPrefab("Prefabs/Rooms/RoomSpikes", () =>
		{
			GameObject room = Room("RoomSpikes");
			// Runs twice, for x = -4 and x = 4.
			for (int x = -4; x <= 4; x += 8)
			{
				GameObject spikes = At(B.Obj("Spikes", room), x, 0.5f);
				spikes.AddComponent<MeshRenderer>();
				spikes.AddComponent<BoxCollider>().isTrigger = true;
			}
			Torch(room, -8);
			return room;
		});

		Player.RegisterPrefab("Prefabs/Rooms/RoomTrail", () =>
		{
			// a trail on the ground, and one above the ledge that the hero runs under and misses
			GameObject room = Room("RoomTrail");
			GameObject trail = Trail(room, "Trail", "TrailPiece", -6, 1, 5);
			// The high trail's three pieces sit at x = 4, 6 and 8 and height 4.5, above the ledge,
			// which spans x 4 to 8 at height 3. The ground trail's five pieces run from x = -6 to
			// 2.
			GameObject high = Trail(room, "HighTrail", "HighPiece", 4, 4.5f, 3);

			// the trails are only about while the room is seen (they fail once the hero is past them)
			FEnableObjectsByVisibility visibility = B.Add<FEnableObjectsByVisibility>(room, "Visibility");
			At(visibility.gameObject, 0, 2);
			visibility.CreateMesh = true;
			// The 24-unit width matches the room's ground and back wall.
			visibility.ExpandMeshBounds = new Vector3(24, 4, 1);
			visibility.Targets = new GameObject[] { trail, high };
			return room;
		});
	}

	public static void Build()
	{
		GameObject cameraObject = B.Obj("Main Camera");
		cameraObject.tag = "MainCamera";
		cameraObject.AddComponent<Camera>().orthographicSize = 7.2f;
		FCamera camera = cameraObject.AddComponent<FCamera>();
		camera.FocusOffset = new Vector3(3, 3, -10);
		camera.FocusOffsetWide = new Vector3(5, 3, -10);
		camera.HorizontalDamping = 0.2f;
		camera.VerticalDamping = 0.3f;
		camera.FloorChangeDamping = 0.5f;

		B.Obj("FPSGraph").AddComponent<FFPSGraph>();

		FWorld world = B.Obj("World").AddComponent<FWorld>();
		world.ElevatorLeft = B.Obj("ElevatorLeft").AddComponent<FElevator>();
		// Only the elevator components are made; they get no position or children here.
		world.ElevatorRight = B.Obj("ElevatorRight").AddComponent<FElevator>();
	}

	static GameObject Hero(string name, float speed)
	{
		GameObject hero = B.Obj(name);
		hero.layer = cHeroLayer;
		BoxCollider body = hero.AddComponent<BoxCollider>();
		// A 1 by 2 box centred at y = 1 reaches from the hero's feet at y = 0 up to y = 2.
		body.center = new Vector3(0, 1, 0);
		body.size = new Vector3(1, 2, 1);
		Clip(hero, "Hurt", 0.3f);
		hero.AddComponent<FHero>().RunSpeed = speed;
		FBlobShadowController shadow = hero.AddComponent<FBlobShadowController>();
		shadow.MobController = hero.AddComponent<FMobController>();
		shadow.BlobShadow = B.Add<FBlobShadow>(hero, "BlobShadow");

		// The collector is a child on the hero's layer, centred at y = 1: a trigger box 3 wide and
		// 3 tall that spans y = -0.5 to 2.5.
		GameObject collector = At(B.Obj("Collector", hero), 0, 1);
		collector.layer = cHeroLayer;
		BoxCollider reach = collector.AddComponent<BoxCollider>();
		reach.isTrigger = true;
		reach.size = new Vector3(3, 3, 2);
		collector.AddComponent<FCollector>().CollectorTarget = hero;
		return hero;
	}

	static void Collectable<T>(string name, Action<T> setup) where T : FCollectable
	{
		Player.RegisterPrefab("Prefabs/Collectables/" + name, () =>
		{
			GameObject go = B.Obj(name);
			go.AddComponent<MeshRenderer>();
			go.AddComponent<BoxCollider>().isTrigger = true;
			// Setup runs each time the prefab is built, after the component and the trigger
			// collider are in place.
			setup(go.AddComponent<T>());
			return go;
		});
	}

	// a room 24 wide: its platform parts, and loot on four targets (the last one takes only tokens and health)
	static GameObject Room(string name)
	{
		GameObject room = B.Obj(name);
		room.AddComponent<FCombineUtility>();
		// The ground is centred at y = -0.5 with height 1, so its top lies at y = 0.
		Part(room, "Ground", FPlatformEditor.PartType.Floor, new Vector3(0, -0.5f, 0), new Vector3(24, 1, 4));
		Part(room, "BackWall", FPlatformEditor.PartType.Wall, new Vector3(0, 5, 2), new Vector3(24, 10, 1));
		Part(room, "Ledge", FPlatformEditor.PartType.Ledge, new Vector3(6, 3, 0), new Vector3(4, 0.5f, 2));

		FSpawnByLootTable loot = B.Add<FSpawnByLootTable>(room, "Loot");
		loot.LootTableName = "RoomLoot";
		loot.Targets = new GameObject[4];
		for (int i = 0; i < loot.Targets.Length; ++i)
		{
			// Targets six apart: x = -9 + 6i gives -9, -3, 3 and 9.
			loot.Targets[i] = At(B.Obj("Target" + i, loot.gameObject), -9 + 6 * i, 1);
		}
		// Index 3 is the target at x = 9.
		FLootTargetInfo info = loot.Targets[3].AddComponent<FLootTargetInfo>();
		info.AllowedPrefabs = new string[] { "Token", "Health" };
		info.Offset = new Vector3(0, 0.5f, 0);
		return room;
	}

	static void Part(GameObject room, string name, FPlatformEditor.PartType type, Vector3 position, Vector3 size)
	{
		GameObject part = B.Obj(name, room);
		// Set after Obj, which zeroed the local position.
		part.transform.localPosition = position;
		part.AddComponent<FPlatformEditor>().Type = type;
		part.AddComponent<BoxCollider>().size = size;
	}

	// stomped, it bursts into gibs and coins that fly to the hero
	static GameObject Crate(GameObject room, float x)
	{
		FStompAffected crate = B.Add<FStompAffected>(room, "Crate");
		// The crate stands at y = 0.5, and its Animation holds the Burst clip named in
		// StompAnimName.
		At(crate.gameObject, x, 0.5f).AddComponent<MeshRenderer>();
		Clip(crate.gameObject, "Burst", 0.5f);
		crate.StompAnimName = "Burst";
		crate.StompSoundSetName = "Stomp";
		crate.LootTableName = "StompLoot";
		crate.GibInfo.LootTableName = "GibLoot";
		crate.GibInfo.GibCenterOffset = new Vector3(0, 1, 0);
		return crate.gameObject;
	}

	static GameObject Trail(GameObject room, string name, string pieceName, float x, float y, int count)
	{
		GameObject trail = At(B.Add<FTreasureTrail>(room, name).gameObject, x, y);
		for (int i = 0; i < count; ++i)
		{
			// Pieces are 2 apart along x from the trail's own position; each is a trigger whose
			// DieSound is Stomp.
			GameObject piece = At(B.Obj(pieceName + i, trail), 2 * i, 0);
			piece.AddComponent<MeshRenderer>();
			piece.AddComponent<BoxCollider>().isTrigger = true;
			piece.AddComponent<FCollectableTreasureTrail>().DieSound = "Stomp";
		}
		return trail;
	}

	static void Torch(GameObject room, float x)
	{
		GameObject torch = At(B.Obj("Torch", room), x, 4);
		torch.AddComponent<MeshFilter>().mesh = sFlame.GetMesh(0);
		torch.AddComponent<MeshRenderer>();
		torch.AddComponent<FExistSound>().SoundSetName = "TorchExist";
	}

	static GameObject Coin(GameObject room, float x, float y)
	{
		// Instantiate names the copy with a (Clone) suffix, so the name is reset to Coin.
		GameObject coin = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Collectables/Coin")) as GameObject;
		coin.name = "Coin";
		// Parenting keeps the world position; At then sets the local one.
		coin.transform.parent = room.transform;
		return At(coin, x, y);
	}

	static void Clip(GameObject go, string name, float length)
	{
		AnimationClip clip = new AnimationClip();
		clip.length = length;
		go.AddComponent<Animation>().AddClip(clip, name);
	}

	static GameObject At(GameObject go, float x, float y)
	{
		// Every placement lies on the z = 0 plane of its parent.
		go.transform.localPosition = new Vector3(x, y, 0);
		return go;
	}
}
