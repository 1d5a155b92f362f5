/*
 * Picks random loot from a weighted list loaded from XML, where each entry names a prefab or
 * another loot table. The manager links table names after every table has loaded. Evaluate then
 * draws a count between MinCount and MaxCount and makes that many weighted picks among the entries
 * allowed on the floor being generated. Picked prefabs are appended to the results list, and
 * picked tables are evaluated in turn.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class FLootTable
{
	protected class Entry
	{
		public string PrefabName;
		public GameObject Prefab;
		public string TableName;
		public FLootTable Table;
		public int Weight;
		public int MinFloor;
		public int MaxFloor;
	}

	protected string mName;
	protected int mMinCount;
	protected int mMaxCount;
	protected List<Entry> mEntries = new List<Entry>();

	public string Name
	{
		get
		{
			return mName;
		}
	}

	public bool LoadXml(XmlElement root)
	{
		mName = root.GetAttribute("Name");
		if (string.IsNullOrEmpty(mName))
		{
			Debug.LogError("Loot table without a Name.");
			return false;
		}

		// Count sets both bounds unless MinCount or MaxCount is given; with none of the three,
		// each evaluation makes exactly one pick.
		int count;
		if (!FParse.TryInt(root.GetAttribute("Count"), out count))
		{
			count = 1;
		}
		if (!FParse.TryInt(root.GetAttribute("MinCount"), out mMinCount))
		{
			mMinCount = count;
		}
		if (!FParse.TryInt(root.GetAttribute("MaxCount"), out mMaxCount))
		{
			mMaxCount = count;
		}

		foreach (XmlNode node in root.ChildNodes)
		{
			XmlElement e = node as XmlElement;
			if (e == null)
			{
				continue;
			}

			Entry entry = new Entry();
			entry.PrefabName = e.GetAttribute("Prefab");
			entry.TableName = e.GetAttribute("Table");
			if (!FParse.TryInt(e.GetAttribute("Weight"), out entry.Weight))
			{
				entry.Weight = 1;
			}
			if (!FParse.TryInt(e.GetAttribute("MinFloor"), out entry.MinFloor))
			{
				// Missing floor bounds leave the entry allowed on every floor.
				entry.MinFloor = int.MinValue;
			}
			if (!FParse.TryInt(e.GetAttribute("MaxFloor"), out entry.MaxFloor))
			{
				entry.MaxFloor = int.MaxValue;
			}
			mEntries.Add(entry);
		}
		return true;
	}

	public void LinkTables(FLootTableManager manager)
	{
		foreach (Entry entry in mEntries)
		{
			if (!string.IsNullOrEmpty(entry.TableName))
			{
				entry.Table = manager.GetLootTable(entry.TableName);
				if (entry.Table == null)
				{
					Debug.LogError("Loot table '" + mName + "' uses an unknown table: " + entry.TableName);
				}
			}
		}
	}

	public void Evaluate(List<GameObject> results, FRandom random)
	{
		// Outside a level every entry is allowed, whatever its floor bounds.
		bool anyFloor = (FApp.World == null);
		int floor = anyFloor ? 0 : FApp.World.FloorBeingGenerated;

		int total = 0;
		foreach (Entry entry in mEntries)
		{
			if (anyFloor || (floor >= entry.MinFloor && floor <= entry.MaxFloor))
			{
				total += entry.Weight;
			}
		}
		if (total <= 0)
		{
			return;
		}

		int count = random.RangeInt(mMinCount, mMaxCount);
		for (int i = 0; i < count; i++)
		{
			// Example: allowed weights 3 and 1 give a total of 4; a pick of 2 ends at -1 on the
			// first entry, while a pick of 3 reaches 0 after it and -1 on the second.
			int pick = random.RangeInt(0, total - 1);
			foreach (Entry entry in mEntries)
			{
				if (!anyFloor && (floor < entry.MinFloor || floor > entry.MaxFloor))
				{
					continue;
				}
				pick -= entry.Weight;
				if (pick < 0)
				{
					Add(entry, results, random);
					break;
				}
			}
		}
	}

	protected void Add(Entry entry, List<GameObject> results, FRandom random)
	{
		// A linked table takes precedence over a prefab on the same entry and adds its own whole
		// set of picks.
		if (entry.Table != null)
		{
			entry.Table.Evaluate(results, random);
		}
		else if (!string.IsNullOrEmpty(entry.PrefabName))
		{
			if (entry.Prefab == null)
			{
				// The prefab is looked up on first use and cached on the entry.
				entry.Prefab = FUtil.SearchForPrefab(entry.PrefabName);
			}
			if (entry.Prefab == null)
			{
				Debug.LogError("Loot table '" + mName + "' has an unknown prefab: " + entry.PrefabName);
				return;
			}
			results.Add(entry.Prefab);
		}
	}
}
