/*
 * Drives the player's hero each frame while the world is active. The hero runs across its floor
 * toward the elevator ahead, rides up to the next floor, turns round, and stomps nearby things on
 * a tap. QueueDamage queues damage and healing, and the next update applies them and resolves
 * potions and death. Coins and stomp counts live on the hero for the run, while tokens and extra
 * lives go straight to the player data; FWorld.FinishGame banks the coins.
 */
using UnityEngine;

public class FHero : MonoBehaviour
{
	public float RunSpeed = 6;
	public float ElevatorSpeed = 8;
	public int MaxHealth = 3;
	public string HazardName = "Spikes";
	public int HazardDamage = 1;
	public float StompRadius = 4;
	public float NukeStompTarget = 10;

	/// <summary>
	/// Flips between right and left each time the hero reaches a new floor.
	/// </summary>
	protected Vector3 mHorizontalDirection = Vector3.right;
	protected int mFloorID;
	protected int mHDID;
	protected int mCoins;
	protected int mPiggyBankCoins;
	protected int mHealth;
	protected int mHealthPotions;
	/// <summary>
	/// Sum of the damage queued since the last update; the anim and sound below keep only the
	/// latest call's values.
	/// </summary>
	protected int mQueuedDamage;
	protected string mDamageAnim;
	protected string mDamageSound;
	protected bool mDead;
	protected bool mRiding;
	protected float mHorizontalDistanceTravelled;
	protected int mNukeCharges;
	protected int mNumberNukeStomps;
	protected FBuff mBuff;
	protected float mBuffTime;
	/// <summary>
	/// Floor the buff started on, for effects limited to one floor.
	/// </summary>
	protected int mBuffFloor;

	public Vector3 HorizontalDirection
	{
		get
		{
			return mHorizontalDirection;
		}
	}

	public int FloorID
	{
		get
		{
			return mFloorID;
		}
	}

	// the hero definition's ID
	public int HDID
	{
		get
		{
			return mHDID;
		}
	}

	public int Coins
	{
		get
		{
			return mCoins;
		}
	}

	public int PiggyBankCoins
	{
		get
		{
			return mPiggyBankCoins;
		}
		set
		{
			mPiggyBankCoins = value;
		}
	}

	public float HorizontalDistanceTravelled
	{
		get
		{
			return mHorizontalDistanceTravelled;
		}
	}

	public int NukeCharges
	{
		get
		{
			return mNukeCharges;
		}
	}

	public int NumberNukeStomps
	{
		get
		{
			return mNumberNukeStomps;
		}
	}

	// run speed with the active buff's speed effects
	public float Speed
	{
		get
		{
			float speed = RunSpeed;
			if (mBuff != null)
			{
				foreach (FBuffEffect effect in mBuff.Effects)
				{
					// Effects multiply, so RunSpeed 6 with a 1.5 effect runs at 9; a Floor effect
					// stops counting once the hero leaves the buff's floor.
					if (effect.Type == FBuffEffect.Types.Speed && (!effect.Floor || mBuffFloor == mFloorID))
					{
						speed *= effect.Value;
					}
				}
			}
			return speed;
		}
	}

	void Awake()
	{
		mHealth = MaxHealth;
		mHDID = FApp.CurrentPlayerData.HeroDefinition.ID;
	}

	void Update()
	{
		FWorld world = FApp.World;
		if (world == null || !world.Active || world.Paused || mDead)
		{
			return;
		}

		ApplyDamage();
		if (mDead)
		{
			return;
		}

		// a tap on the screen
		if (Input.GetMouseButtonDown(0))
		{
			Stomp();
		}

		if (mBuff != null)
		{
			mBuffTime -= Time.deltaTime;
			if (mBuffTime <= 0)
			{
				mBuff = null;
			}
		}

		Vector3 position = transform.position;
		if (mRiding)
		{
			// Rises toward the floor above, which FWorld.Update keeps built, and on arrival turns
			// round to run back the other way.
			float top = world.GetFloor(mFloorID + 1).Elevation;
			position.y = Mathf.Min(position.y + ElevatorSpeed * Time.deltaTime, top);
			if (position.y >= top)
			{
				mRiding = false;
				++mFloorID;
				mHorizontalDirection = -mHorizontalDirection;
				FApp.HUD.GameScreen.ElevatorPanel.TurnOff();
			}
		}
		else
		{
			float end = (mHorizontalDirection.x > 0 ? world.ElevatorRight : world.ElevatorLeft).transform.position.x;
			float remaining = Mathf.Abs(end - position.x);
			// The step is clamped to the distance left, so the hero stops exactly at the elevator
			// and starts riding on that frame.
			float step = Mathf.Min(Speed * Time.deltaTime, remaining);
			mRiding = step >= remaining;
			if (mRiding)
			{
				FApp.HUD.GameScreen.ElevatorPanel.TurnOn();
			}
			position.x = mRiding ? end : position.x + mHorizontalDirection.x * step;
			mHorizontalDistanceTravelled += step;
		}
		transform.position = position;
	}

	void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.name == HazardName)
		{
			QueueDamage(HazardDamage, other.gameObject, "Hurt", "Stomp");
		}
	}

	// the floor (from 1) and how far across it the hero is
	public float GetGranularFloor()
	{
		float left = FApp.World.ElevatorLeft.transform.position.x;
		float right = FApp.World.ElevatorRight.transform.position.x;
		// Example: with elevators at x 0 and 20 and the hero at x 5 heading left, across 0.25
		// becomes 0.75, and on floor ID 2 the result is 3.75.
		float across = Mathf.Clamp01((transform.position.x - left) / (right - left));
		if (mHorizontalDirection.x < 0)
		{
			across = 1 - across;
		}
		return mFloorID + 1 + across;
	}

	public void AddCoins(int amount, bool playSound, bool log)
	{
		mCoins += amount;
		if (playSound && amount > 0)
		{
			FApp.SoundManager.PlaySoundSet("CoinCollect");
		}
		if (log)
		{
			FApp.Log("Coins +" + amount + " = " + mCoins);
		}
	}

	public void AddTokens(int amount)
	{
		FApp.CurrentPlayerData.Tokens += amount;
	}

	// a potion saves the hero when its health runs out
	public void AddHealthPotions(int amount)
	{
		mHealthPotions += amount;
	}

	public void AddExtraLives(int amount)
	{
		FApp.CurrentPlayerData.ExtraLives += amount;
	}

	// the buff replaces the one active; its speed effects last its duration (a Floor effect only on this floor)
	public void AddBuff(FBuff buff)
	{
		mBuff = buff;
		mBuffTime = buff.Duration;
		mBuffFloor = mFloorID;
		FApp.Log("Buff " + buff.Name + " for " + buff.Duration + "s");
	}

	// damage taken on the next update; negative heals
	public void QueueDamage(int amount, GameObject source, string anim, string sound)
	{
		if (mDead)
		{
			return;
		}
		// Several hits before the next update add up into one change.
		mQueuedDamage += amount;
		mDamageAnim = anim;
		mDamageSound = sound;
		FApp.Log("Hero damage " + amount + (source != null ? " from " + source.name : string.Empty));
	}

	protected void ApplyDamage()
	{
		if (mQueuedDamage == 0)
		{
			return;
		}

		if (mQueuedDamage > 0)
		{
			gameObject.PlayAnim(mDamageAnim);
			FApp.SoundManager.PlaySoundSet(mDamageSound);
		}
		// Healing is capped at MaxHealth; with health 1 and 2 queued, health drops to -1, and a
		// potion, if any, restores it to full.
		mHealth = Mathf.Min(mHealth - mQueuedDamage, MaxHealth);
		mQueuedDamage = 0;
		if (mHealth <= 0 && mHealthPotions > 0)
		{
			--mHealthPotions;
			mHealth = MaxHealth;
		}
		if (mHealth <= 0)
		{
			mDead = true;
			FApp.World.Active = false;
			FApp.Log("Hero died on floor " + GetGranularFloor().ToString("F2"));
			if (FApp.HUD != null)
			{
				FApp.HUD.GameScreen.ButtonBar.TurnOn(FButtonBar.Modes.Death);
				FApp.HUD.GameScreen.KilledBar.TurnOn();
			}
		}
	}

	public void Resurrect()
	{
		mDead = false;
		mHealth = MaxHealth;
		// Clears any queued change so the revived hero starts at full health.
		mQueuedDamage = 0;
	}

	// stomps everything stompable near the hero on its floor; stomps charge the nuke
	public void Stomp()
	{
		foreach (FStompAffected affected in FApp.World.GetFloor(mFloorID).GetComponentsInChildren<FStompAffected>())
		{
			if (Vector3.Distance(affected.transform.position, transform.position) <= StompRadius)
			{
				affected.StompNearby();
				// Each object in range adds one stomp; at the target the count resets to 0, so
				// with 9 stomps and 3 more in range it becomes 0, not 2, and one charge is added.
				++mNumberNukeStomps;
			}
		}
		if (mNumberNukeStomps >= NukeStompTarget)
		{
			mNumberNukeStomps = 0;
			++mNukeCharges;
		}
	}
}
