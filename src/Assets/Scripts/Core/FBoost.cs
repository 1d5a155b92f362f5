/*
 * Holds one boost's name, icon and reward-only flag, read from an XML element's attributes; a
 * missing or empty Name makes loading fail.
 */
using System.Xml;
using UnityEngine;

public class FBoost
{
	protected string mName;
	protected string mIcon;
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

	// never offered ahead of a game, only given as a reward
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
		// A missing or non-boolean RewardOnly attribute leaves the flag false, because TryParse
		// writes false on failure.
		bool.TryParse(root.GetAttribute("RewardOnly"), out mRewardOnly);
		if (string.IsNullOrEmpty(mName))
		{
			Debug.LogError("Boost without a Name.");
			return false;
		}
		return true;
	}
}
