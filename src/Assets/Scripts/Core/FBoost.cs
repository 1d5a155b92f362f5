using System.Xml;
using UnityEngine;

// A boost grants a bonus card for one game: <Boost Name="..." Icon="..." Upgrade="SpeedCard" RewardOnly="true"/>.
// A reward-only boost is never offered ahead of a game, only given as a reward.
public class FBoost
{
	protected string mName;
	protected string mIcon;
	protected string mUpgrade;
	protected bool mRewardOnly;

	public string Name
	{
		get
		{
			return mName;
		}
	}

	public string Icon
	{
		get
		{
			return mIcon;
		}
	}

	// name of the upgrade (bonus card) the boost grants
	public string Upgrade
	{
		get
		{
			return mUpgrade;
		}
	}

	public bool RewardOnly
	{
		get
		{
			return mRewardOnly;
		}
	}

	public bool LoadXml(XmlElement root)
	{
		mName = root.GetAttribute("Name");
		mIcon = root.GetAttribute("Icon");
		mUpgrade = root.GetAttribute("Upgrade");
		bool.TryParse(root.GetAttribute("RewardOnly"), out mRewardOnly);
		if (string.IsNullOrEmpty(mName) || FApp.UpgradeManager == null || FApp.UpgradeManager.GetUpgrade(mUpgrade) == null)
		{
			Debug.LogError("Boost '" + mName + "' needs a Name and a known Upgrade.");
			return false;
		}
		return true;
	}
}
