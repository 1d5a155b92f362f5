/*
 * Builds a table of boosts keyed by name from the child elements of an XML file's root.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class FBoostManager
{
	public Dictionary<string, FBoost> Boosts = new Dictionary<string, FBoost>();

	public static FBoostManager CreateFromXmlFile(string filename)
	{
		FBoostManager manager = new FBoostManager();
		XmlElement root = FParse.LoadXmlFile(filename);
		// When no root comes back, the manager is returned with an empty table.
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

			FBoost boost = new FBoost();
			if (!boost.LoadXml(node as XmlElement))
			{
				success = false;
			}
			else if (Boosts.ContainsKey(boost.Name))
			{
				// A duplicate keeps the first boost and logs an error without making the result
				// false; only a boost that fails to load does that.
				Debug.LogError("Duplicate Boost name: " + boost.Name);
			}
			else
			{
				Boosts.Add(boost.Name, boost);
			}
		}
		return success;
	}
}
