/*
 * The player's saved profile: currencies, consumables, the FrankFanClub flag, tutorial and volume
 * settings, and the chosen hero, kept in fields and written to PlayerPrefs. Load reads everything
 * back, pushes the volumes into the sound manager, then loads the upgrade, stat and quest
 * managers. Save writes the same keys, has those managers save, and flushes once. Spending goes
 * through CanPayCost and PayCost, and prices can be cut by the Discount effects of owned upgrades.
 */
using UnityEngine;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

public class FPlayerData
{
	public enum Currency
	{
		Coin,
		Token,
		Money,
	}

	// Raise when the saved layout changes incompatibly: older saves must then be cleared.
	public const int cDataVersion = 1;

	protected string mPlayerName;
	protected int mCoins;
	protected int mTokens;
	protected int mExtraLives;
	protected bool mFrankFanClub;
	/// <summary>
	/// Stays true until a saved value says otherwise, so a new profile shows the first-game
	/// tutorial.
	/// </summary>
	protected bool mFirstGameTutorial = true;
	protected float mEffectVolume = 1.0f;
	protected float mMusicVolume = 0.5f;
	protected string mLastLevelName;
	protected string mHero;

	public string PlayerName
	{
		get
		{
			return mPlayerName;
		}
	}

	public int Coins
	{
		get
		{
			return mCoins;
		}
		set
		{
			mCoins = value;
		}
	}

	public int Tokens
	{
		get
		{
			return mTokens;
		}
		set
		{
			mTokens = value;
		}
	}

	public int ExtraLives
	{
		get
		{
			return mExtraLives;
		}
		set
		{
			mExtraLives = value;
		}
	}

	public bool FrankFanClub
	{
		get
		{
			return mFrankFanClub;
		}
		set
		{
			mFrankFanClub = value;
		}
	}

	public bool FirstGameTutorial
	{
		get
		{
			return mFirstGameTutorial;
		}
	}

	public float EffectVolume
	{
		get
		{
			return mEffectVolume;
		}
		set
		{
			mEffectVolume = value;
		}
	}

	public float MusicVolume
	{
		get
		{
			return mMusicVolume;
		}
		set
		{
			mMusicVolume = value;
		}
	}

	public string LastLevelName
	{
		get
		{
			return mLastLevelName;
		}
		set
		{
			mLastLevelName = value;
		}
	}

	// prefab name of the chosen hero
	public string Hero
	{
		get
		{
			return mHero;
		}
		set
		{
			mHero = value;
		}
	}

	// the chosen hero, or the first hero when none is chosen
	public FHeroDefinition HeroDefinition
	{
		get
		{
			if (FApp.HeroManager == null)
			{
				return null;
			}

			// The fallback is whichever definition comes first in Heroes.Values order. The result
			// is null when there are no heroes.
			FHeroDefinition first = null;
			foreach (FHeroDefinition hero in FApp.HeroManager.Heroes.Values)
			{
				if (hero.Prefab == mHero)
				{
					return hero;
				}
				if (first == null)
				{
					first = hero;
				}
			}
			return first;
		}
	}

	public string BucketedCoins
	{
		get
		{
			return FBucketer.GetBucket("Coins", mCoins);
		}
	}

	public string BucketedTokens
	{
		get
		{
			return FBucketer.GetBucket("Tokens", mTokens);
		}
	}

	public void ResetTutorial(bool on)
	{
		mFirstGameTutorial = on;
	}

	/// <summary>
	/// Maps a store item to what the player holds. The flag counts as 0 or 1, and any other item
	/// gives 0.
	/// </summary>
	public int GetInventoryCount(FIAPPack.Items item)
	{
		switch (item)
		{
			case FIAPPack.Items.FrankFanClub:	return mFrankFanClub ? 1 : 0;
			case FIAPPack.Items.Coins:			return mCoins;
			case FIAPPack.Items.Tokens:			return mTokens;
			case FIAPPack.Items.ExtraLife:		return mExtraLives;
		}
		return 0;
	}

	// The cost less the Discount effects (percent) of the cards the player owns for the chosen hero (top tiers only).
	public int GetDiscountedCost(FUpgrade upgrade, int cost)
	{
		FHeroDefinition hero = HeroDefinition;
		float percent = 0;
		foreach (FUpgrade owned in FApp.UpgradeManager.Upgrades.Values)
		{
			// Skips upgrades not owned, upgrades with any active child, and, when a hero is known,
			// upgrades not valid for that hero.
			if (owned.Count <= 0 || owned.GetActiveChildCount() > 0 || (hero != null && !owned.ValidForHero(hero.ID)))
			{
				continue;
			}
			foreach (FBuffEffect effect in owned.Effects)
			{
				if (effect.Type == FBuffEffect.Types.Discount)
				{
					percent += effect.Value;
				}
			}
		}
		// Percentages add up and are clamped to 0–100, and the amount taken off is floored. Cost
		// 25 with 10% and 20% effects gives 25 - floor(7.5) = 18; 150% in total makes the item
		// free.
		return cost - Mathf.FloorToInt(cost * Mathf.Clamp(percent, 0, 100) / 100.0f);
	}

	public bool CanPayCost(Currency currency, int cost)
	{
		switch (currency)
		{
			case Currency.Coin:		return mCoins >= cost;
			case Currency.Token:	return mTokens >= cost;
		}
		// Money, or any other value, can't be paid here.
		return false;
	}

	// Spends coins or tokens; false, and nothing spent, when the player is short.  Money is paid to the store, never here.
	public bool PayCost(Currency currency, int cost, bool save)
	{
		if (!CanPayCost(currency, cost))
		{
			return false;
		}

		// Only Coin or Token reach this point, because CanPayCost refuses every other currency.
		if (currency == Currency.Coin)
		{
			mCoins -= cost;
		}
		else
		{
			mTokens -= cost;
		}

		if (save)
		{
			Save();
		}
		return true;
	}

	public void Load()
	{
		// A save from an older layout flags the app to clear data. A missing key defaults to the
		// current version, so a fresh install isn't flagged.
		if (PlayerPrefs.GetInt("DataVersion", cDataVersion) < cDataVersion)
		{
			FApp.NeedClearData = true;
		}

		mPlayerName = PlayerPrefs.GetString("PlayerName", "Player");
		mCoins = PlayerPrefs.GetInt("Coins", 0);
		mTokens = PlayerPrefs.GetInt("Tokens", 0);
		mExtraLives = PlayerPrefs.GetInt("ExtraLives", 0);
		mFrankFanClub = PlayerPrefs.GetInt("FrankFanClub", 0) != 0;
		mFirstGameTutorial = PlayerPrefs.GetInt("FirstGameTutorial", 1) != 0;
		mEffectVolume = PlayerPrefs.GetFloat("EffectVolume", 1.0f);
		mMusicVolume = PlayerPrefs.GetFloat("MusicVolume", 0.5f);
		mHero = PlayerPrefs.GetString("Hero", string.Empty);
		// Replaces an empty or unknown saved hero with the fallback hero, so Hero names an
		// existing prefab whenever HeroManager has any hero.
		FHeroDefinition hero = HeroDefinition;
		if (hero != null)
		{
			mHero = hero.Prefab;
		}

		FApp.SoundManager.EffectVolume = mEffectVolume;
		FApp.SoundManager.MusicVolume = mMusicVolume;

		// The managers' saved parts load here too, so one call restores the whole profile.
		FApp.UpgradeManager.Load();
		FApp.StatManager.Load();
		FApp.QuestManager.Load();
	}

	public void Save()
	{
		// Stamps the current layout version so the next Load won't ask for a clear.
		PlayerPrefs.SetInt("DataVersion", cDataVersion);
		SaveBank();
		PlayerPrefs.SetInt("FirstGameTutorial", mFirstGameTutorial ? 1 : 0);
		PlayerPrefs.SetFloat("EffectVolume", mEffectVolume);
		PlayerPrefs.SetFloat("MusicVolume", mMusicVolume);
		PlayerPrefs.SetString("Hero", mHero);

		FApp.UpgradeManager.Save();
		FApp.StatManager.Save();
		FApp.QuestManager.Save();

		// One flush after every manager has written, so all their keys go out together.
		PlayerPrefs.Flush();
	}

	// coins, tokens, consumables and bought packs
	protected void SaveBank()
	{
		PlayerPrefs.SetInt("Coins", mCoins);
		PlayerPrefs.SetInt("Tokens", mTokens);
		PlayerPrefs.SetInt("ExtraLives", mExtraLives);
		PlayerPrefs.SetInt("FrankFanClub", mFrankFanClub ? 1 : 0);
	}

	public void ClearAll()
	{
		PlayerPrefs.DeleteAll();
		PlayerPrefs.Flush();
	}

	public void ClearAllExceptPurchases()
	{
		// Wipes every key, including those of the managers and other systems, then rewrites the
		// currency and consumable fields from memory. Only the bank survives the flush.
		PlayerPrefs.DeleteAll();
		SaveBank();
		PlayerPrefs.Flush();
	}
}
