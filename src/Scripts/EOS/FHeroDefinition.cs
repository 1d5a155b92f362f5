/*
 * Holds one hero's data read from XML, with the IDs of its neighbours in the hero order that
 * FHeroManager's previous and next lookups follow.
 */
using System.Xml;
using UnityEngine;

public class FHeroDefinition
{
	protected int mID;
	protected string mName;
	protected string mVisibleName;
	protected string mBodyShot;
	protected string mPrefab;
	protected int mPrevID;
	protected int mNextID;

	public int ID
	{
		get
		{
			return mID;
		}
	}

	public string Name
	{
		get
		{
			return mName;
		}
	}

	public string VisibleName
	{
		get
		{
			return mVisibleName;
		}
	}

	// sprite of the hero's portrait
	public string BodyShot
	{
		get
		{
			return mBodyShot;
		}
	}

	// name of the hero's prefab under Prefabs/Heroes
	public string Prefab
	{
		get
		{
			return mPrefab;
		}
	}

	public int PrevID
	{
		get
		{
			return mPrevID;
		}
	}

	public int NextID
	{
		get
		{
			return mNextID;
		}
	}

	public bool LoadXml(XmlElement root)
	{
		mName = root.GetAttribute("Name");
		mVisibleName = root.GetAttribute("VisibleName");
		mBodyShot = root.GetAttribute("BodyShot");
		mPrefab = root.GetAttribute("Prefab");
		// ID, Name and Prefab are required because heroes are looked up by name and ID, and FWorld
		// spawns the hero from its prefab.
		if (!FParse.TryInt(root.GetAttribute("ID"), out mID) || string.IsNullOrEmpty(mName) || string.IsNullOrEmpty(mPrefab))
		{
			Debug.LogError("Hero '" + mName + "' needs an ID, a Name and a Prefab.");
			return false;
		}
		// Missing neighbour IDs point to the hero itself, so stepping past either end of the order
		// stays on the same hero.
		if (!FParse.TryInt(root.GetAttribute("PrevID"), out mPrevID))
		{
			mPrevID = mID;
		}
		if (!FParse.TryInt(root.GetAttribute("NextID"), out mNextID))
		{
			mNextID = mID;
		}
		return true;
	}
}
