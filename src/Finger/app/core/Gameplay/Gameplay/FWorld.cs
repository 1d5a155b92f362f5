/*
 * Builds and runs one level. Awake registers the world as FApp.World and seeds the level random.
 * Start places the elevators, builds the starting floors from the floor descriptions and spawns
 * the hero, and Update counts time and keeps building floors ahead of the hero. Active and Paused
 * gate the hero and the clock; ResurrectHero continues a game and FinishGame ends it, banking the
 * run only once.
 */
using System.Collections.Generic;
using UnityEngine;

public class FWorld : MonoBehaviour
{
	public enum GameOverReason
	{
		Death,
		Quit
	}

	public FElevator ElevatorLeft;
	public FElevator ElevatorRight;

	protected FHero mHero;
	protected FRandom mLevelRandom;
	protected int mSeed;
	protected List<FFloor> mFloors = new List<FFloor>();
	protected int mUpdateNumber;
	protected int mFloorBeingGenerated;
	protected bool mActive;
	protected bool mPaused;
	protected bool mFinished;
	protected bool mResurrected;
	protected float mGameTime;
	protected FBoost mRewardBoost;

	public FHero Hero
	{
		get
		{
			return mHero;
		}
	}

	public FRandom LevelRandom
	{
		get
		{
			return mLevelRandom;
		}
	}

	public List<FFloor> Floors
	{
		get
		{
			return mFloors;
		}
	}

	public int UpdateNumber
	{
		get
		{
			return mUpdateNumber;
		}
	}

	public int FloorBeingGenerated
	{
		get
		{
			return mFloorBeingGenerated;
		}
		set
		{
			mFloorBeingGenerated = value;
		}
	}

	// the hero runs and the game's time counts while active and not paused
	public bool Active
	{
		get
		{
			return mActive;
		}
		set
		{
			mActive = value;
		}
	}

	public bool Paused
	{
		get
		{
			return mPaused;
		}
		set
		{
			mPaused = value;
		}
	}

	// the boost offered with the next game, if any
	public FBoost RewardBoost
	{
		get
		{
			return mRewardBoost;
		}
		set
		{
			mRewardBoost = value;
		}
	}

	// a level of NextLevelSeed, or of a new seed when it is -1
	void Awake()
	{
		FApp.World = this;
		// A random seed is drawn from the app-wide generator and logged at start, and a level
		// built from the same seed gets the same level random sequence.
		mSeed = FApp.NextLevelSeed >= 0 ? FApp.NextLevelSeed : FApp.Random.RangeInt(0, int.MaxValue - 1);
		mLevelRandom = new FRandom(mSeed);
	}

	void OnDestroy()
	{
		// Only the registered world clears FApp.World, so a newer world that registered in its own
		// Awake is not unset.
		if (FApp.World == this)
		{
			FApp.World = null;
			FApp.SoundManager.FadeOutAmbientBed(1);
		}
	}

	void Start()
	{
		if (!FApp.RoomsLoaded)
		{
			Debug.LogError("No rooms to build the level from.");
			return;
		}

		// The left elevator sits at x 0 and the right one at the floor width, the span the hero
		// runs across.
		ElevatorLeft.transform.position = Vector3.zero;
		ElevatorRight.transform.position = new Vector3(FApp.FloorDescriptionManager.Width, 0, 0);
		for (int i = 0; i < FApp.FloorDescriptionManager.FloorCount; ++i)
		{
			BuildFloor(i);
		}

		string heroName = FApp.CurrentPlayerData.HeroDefinition.Prefab;
		GameObject heroPrefab = Resources.Load("Prefabs/Heroes/" + heroName) as GameObject;
		if (heroPrefab == null)
		{
			Debug.LogError("Unknown hero prefab: " + heroName);
			return;
		}
		// The hero spawns one unit right of the left elevator and first runs right.
		GameObject hero = Instantiate(heroPrefab, ElevatorLeft.transform.position + Vector3.right, Quaternion.identity) as GameObject;
		mHero = hero.GetComponent<FHero>();
		FApp.Camera.FocusObject = hero;
		mActive = true;
		Log("Level started with seed " + mSeed + ", hero " + hero.name);

		if (FApp.HUD != null)
		{
			FApp.HUD.AddScreen(FApp.HUD.GameScreen, true);
		}
		FApp.SoundManager.PlayMusic("LevelTheme");
		FApp.SoundManager.PlayAmbientBed("AmbientLevel");
	}

	void Update()
	{
		++mUpdateNumber;
		if (mActive && !mPaused)
		{
			mGameTime += Time.deltaTime;
		}
		// keep the floors above the hero built
		while (mHero != null && mHero.FloorID + 2 >= mFloors.Count)
		{
			// With the hero on floor ID 3, floors are built until there are 6 (IDs 0 to 5).
			BuildFloor(mFloors.Count);
		}
	}

	protected void BuildFloor(int id)
	{
		// Set first, so loot tables evaluated while the rooms are instantiated read this floor's
		// ID for their MinFloor and MaxFloor checks.
		mFloorBeingGenerated = id;
		GameObject floorObject = new GameObject("Floor" + id);
		floorObject.transform.position = new Vector3(0, id * FApp.FloorDescriptionManager.FloorHeight, 0);
		mFloors.Add(floorObject.AddComponent<FFloor>());

		List<GameObject> rooms = FApp.FloorDescriptionManager.GetRooms(id);
		for (int i = 0; i < rooms.Count; ++i)
		{
			// Rooms are centred in slots along the floor; with a RoomWidth of 10, rooms 0, 1 and 2
			// sit at x 5, 15 and 25.
			Vector3 position = floorObject.transform.position + new Vector3((i + 0.5f) * FApp.FloorDescriptionManager.RoomWidth, 0, 0);
			GameObject room = Instantiate(rooms[i], position, Quaternion.identity) as GameObject;
			room.transform.parent = floorObject.transform;
			room.BroadcastMessage("OnRoomInstantiated", null, SendMessageOptions.DontRequireReceiver);
		}
	}

	public FFloor GetFloor(int id)
	{
		if (id < 0 || id >= mFloors.Count)
		{
			return null;
		}
		return mFloors[id];
	}

	// the floor at or below a height, -1 below the first
	public int CalculateHeroFloor(float y)
	{
		for (int i = mFloors.Count - 1; i >= 0; --i)
		{
			// Scanning from the top finds the highest floor at or below y; the epsilon lets a y
			// just under a floor's elevation still count as on that floor.
			if (y >= mFloors[i].Elevation - FUtil.Epsilon)
			{
				return i;
			}
		}
		return -1;
	}

	public void Log(string text)
	{
		FApp.WriteLog("UN " + mUpdateNumber + ": " + text);
	}

	public void AddGameTime(float seconds)
	{
		mGameTime += seconds;
	}

	public string GetGameTimeString()
	{
		int seconds = Mathf.FloorToInt(mGameTime);
		return string.Format("{0}:{1:00}", seconds / FUtil.cSecondsPerMinute, seconds % FUtil.cSecondsPerMinute);
	}

	// once per game, for an extra life
	public bool ResurrectHero()
	{
		// mResurrected limits this to one use per game even when the player has several extra
		// lives.
		if (mFinished || mResurrected || mHero == null || FApp.CurrentPlayerData.ExtraLives <= 0)
		{
			return false;
		}

		mResurrected = true;
		FApp.CurrentPlayerData.ExtraLives -= 1;
		mHero.Resurrect();
		mActive = true;
		Log("Hero resurrected, " + FApp.CurrentPlayerData.ExtraLives + " extra lives left");
		return true;
	}

	// banks the run's coins (the piggy bank's too), saves and posts the score (floor x 100); only the first call counts
	public void FinishGame(GameOverReason reason)
	{
		if (mFinished || mHero == null)
		{
			return;
		}

		mFinished = true;
		mActive = false;
		FApp.CurrentPlayerData.Coins += mHero.Coins + mHero.PiggyBankCoins;
		FApp.CurrentPlayerData.Save();
		// Example: a granular floor of 3.75 posts a score of 375.
		FFacebook.PostHighScore(Mathf.RoundToInt(mHero.GetGranularFloor() * 100));
		Log("Game over (" + reason + ") on floor " + mHero.GetGranularFloor().ToString("F2") + " with " + mHero.Coins + " coins and " + mHero.PiggyBankCoins + " in the piggy bank, time " + GetGameTimeString());
	}
}
