/*
 * One statistic defined in XML. LoadXml reads its identity, the action and optional target that
 * make it count, and how it is shown. Value holds the running count that a manager adds to and
 * saves. Missing optional attributes fall back to defaults: the sort key to the name, and
 * visibility to true.
 */
using System.Xml;
using UnityEngine;

public class FStat
{
	public enum StatAction
	{
		GameStart,
		BuyCard,
		BuyUpgrade,
		HaveCard,
		Collect,
	}

	protected string mName;
	protected StatAction mAction;
	protected string mTarget;
	protected string mVisibleName;
	protected string mVisibleUnits;
	protected bool mPrependVisibleUnits;
	protected string mIcon;
	protected string mSortKey;
	protected bool mVisible;
	protected int mValue;

	public string Name
	{
		get
		{
			return mName;
		}
	}

	public StatAction Action
	{
		get
		{
			return mAction;
		}
	}

	public string Target
	{
		get
		{
			return mTarget;
		}
	}

	public string VisibleName
	{
		get
		{
			return mVisibleName;
		}
	}

	public string VisibleUnits
	{
		get
		{
			return mVisibleUnits;
		}
	}

	public bool PrependVisibleUnits
	{
		get
		{
			return mPrependVisibleUnits;
		}
	}

	public string Icon
	{
		get
		{
			return mIcon;
		}
	}

	public string SortKey
	{
		get
		{
			return mSortKey;
		}
	}

	public bool Visible
	{
		get
		{
			return mVisible;
		}
	}

	public int Value
	{
		get
		{
			return mValue;
		}
		set
		{
			mValue = value;
		}
	}

	/// <summary>
	/// Appends rather than assigns, so a caller can build a label in one string: "Kills: " becomes
	/// "Kills: 12".
	/// </summary>
	public void GetValue(ref string text)
	{
		text += mValue.ToString();
	}

	/// <summary>
	/// Returns false, leaving the stat unusable, when Name is empty or the Action attribute fails
	/// FUtil.EnumTryParse. The manager then drops the stat.
	/// </summary>
	public bool LoadXml(XmlElement root)
	{
		mName = root.GetAttribute("Name");
		if (string.IsNullOrEmpty(mName) || !FUtil.EnumTryParse(root.GetAttribute("Action"), ref mAction))
		{
			Debug.LogError("Stat '" + mName + "' needs a Name and a valid Action.");
			return false;
		}
		mTarget = root.GetAttribute("Target");
		mVisibleName = root.GetAttribute("VisibleName");
		mVisibleUnits = root.GetAttribute("VisibleUnits");
		// A missing or unparsable value leaves false, because TryParse sets its out parameter to
		// false on failure.
		bool.TryParse(root.GetAttribute("PrependVisibleUnits"), out mPrependVisibleUnits);
		mIcon = root.GetAttribute("Icon");
		mSortKey = root.GetAttribute("SortKey");
		if (string.IsNullOrEmpty(mSortKey))
		{
			mSortKey = mName;
		}
		// Unlike PrependVisibleUnits, an absent or unparsable Visible means shown, so the failed
		// TryParse result is overridden.
		if (!bool.TryParse(root.GetAttribute("Visible"), out mVisible))
		{
			mVisible = true;
		}
		return true;
	}
}
