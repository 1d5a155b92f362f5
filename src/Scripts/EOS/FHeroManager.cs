/*
 * Loads hero definitions from XML into a map keyed by name. Lookups by ID scan the map, and the
 * previous and next lookups follow a hero's PrevID or NextID to another definition.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class FHeroManager
{
	public Dictionary<string, FHeroDefinition> Heroes = new Dictionary<string, FHeroDefinition>();

	public static FHeroManager CreateFromXmlFile(string filename)
	{
		FHeroManager manager = new FHeroManager();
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

			FHeroDefinition hero = new FHeroDefinition();
			if (!hero.LoadXml(node as XmlElement))
			{
				success = false;
			}
			else if (Heroes.ContainsKey(hero.Name))
			{
				Debug.LogError("Duplicate Hero name: " + hero.Name);
			}
			else
			{
				Heroes.Add(hero.Name, hero);
			}
		}
		return success;
	}

	public FHeroDefinition GetHeroByName(string name)
	{
		FHeroDefinition hero = null;
		Heroes.TryGetValue(name, out hero);
		return hero;
	}

	public FHeroDefinition GetHeroByID(int id)
	{
		foreach (FHeroDefinition hero in Heroes.Values)
		{
			// With repeated IDs this returns whichever hero the scan meets first.
			if (hero.ID == id)
			{
				return hero;
			}
		}
		return null;
	}

	// the hero before the given one
	public FHeroDefinition GetHeroByPrevID(int id)
	{
		FHeroDefinition hero = GetHeroByID(id);
		// Null when the hero or its neighbour ID is unknown; a hero with ID 3 and no PrevID
		// returns itself.
		return (hero == null) ? null : GetHeroByID(hero.PrevID);
	}

	// the hero after the given one
	public FHeroDefinition GetHeroByNextID(int id)
	{
		FHeroDefinition hero = GetHeroByID(id);
		return (hero == null) ? null : GetHeroByID(hero.NextID);
	}
}
