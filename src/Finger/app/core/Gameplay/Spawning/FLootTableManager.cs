/*
 * Loads every loot table from one XML file into a name map, then links table references once all
 * are present, so an entry may name a table defined later in the file.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class FLootTableManager
{
	protected Dictionary<string, FLootTable> mLootTables = new Dictionary<string, FLootTable>();

	public static FLootTableManager CreateFromXmlFile(string filename)
	{
		FLootTableManager manager = new FLootTableManager();
		XmlElement root = FParse.LoadXmlFile(filename);
		if (root != null)
		{
			manager.LoadXml(root);
		}
		return manager;
	}

	public bool LoadXml(XmlElement root)
	{
		bool success = true;
		foreach (XmlNode node in root.ChildNodes)
		{
			if (node.NodeType != XmlNodeType.Element)
			{
				continue;
			}

			FLootTable table = new FLootTable();
			if (!table.LoadXml(node as XmlElement))
			{
				success = false;
			}
			else if (mLootTables.ContainsKey(table.Name))
			{
				// A duplicate keeps the first table and is logged, but it does not make the load
				// report failure.
				Debug.LogError("Duplicate Loot table name: " + table.Name);
			}
			else
			{
				mLootTables.Add(table.Name, table);
			}
		}

		foreach (FLootTable table in mLootTables.Values)
		{
			table.LinkTables(this);
		}
		return success;
	}

	public FLootTable GetLootTable(string name)
	{
		FLootTable table = null;
		// A null name finds nothing and never reaches the dictionary.
		if (name != null)
		{
			mLootTables.TryGetValue(name, out table);
		}
		return table;
	}
}
