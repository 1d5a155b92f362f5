/*
 * Holds every stat by name, builds the stats from an XML file, and counts game events into them.
 * Event matches stats whose Target names an object type, then passes on to StringEvent, which
 * counts stats with no target or a matching string and checks the current quest. Counts persist in
 * PlayerPrefs under "Stat." plus the name.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

public class FStatManager
{
	public Dictionary<string, FStat> Stats = new Dictionary<string, FStat>();

	public static FStatManager CreateFromXmlFile(string filename)
	{
		FStatManager manager = new FStatManager();
		XmlElement root = FParse.LoadXmlFile(filename);
		if (root != null)
		{
			manager.LoadXml(root);
		}
		return manager;
	}

	public bool LoadXml(XmlElement root)
	{
		// Only a stat that fails to parse makes the result false. A duplicate name is logged and
		// skipped, keeping the first stat loaded.
		bool success = true;
		foreach (XmlNode node in root.ChildNodes)
		{
			if (node.NodeType != XmlNodeType.Element)
			{
				continue;
			}

			FStat stat = new FStat();
			if (!stat.LoadXml(node as XmlElement))
			{
				success = false;
			}
			else if (Stats.ContainsKey(stat.Name))
			{
				Debug.LogError("Duplicate Stat name: " + stat.Name);
			}
			else
			{
				Stats.Add(stat.Name, stat);
			}
		}
		return success;
	}

	// An action on an object (or none); the object is known by its kind (FTypeManager), not its name: loot is renamed.
	public void Event(GameObject obj, FStat.StatAction action, int count = 1)
	{
		foreach (FStat stat in Stats.Values)
		{
			if (stat.Action == action && !string.IsNullOrEmpty(stat.Target) && FTypeManager.IsType(obj, FTypeManager.GetTypeByName(stat.Target)))
			{
				stat.Value += count;
			}
		}
		// With text null, StringEvent counts only the stats with no Target, so untargeted stats
		// count object events too. Targeted stats were already counted above by type, and null
		// never equals their target.
		StringEvent(null, action, count);
	}

	// an action on a string (or none); the current quest completes when its goal is reached
	public void StringEvent(string text, FStat.StatAction action, int count)
	{
		foreach (FStat stat in Stats.Values)
		{
			if (stat.Action == action && (string.IsNullOrEmpty(stat.Target) || stat.Target == text))
			{
				stat.Value += count;
			}
		}
		// Runs after every event, even when no stat matched.
		FQuest quest = FApp.QuestManager.CurrentQuest;
		if (quest != null && quest.GoalReached)
		{
			quest.Complete = true;
		}
	}

	public void Save()
	{
		foreach (FStat stat in Stats.Values)
		{
			PlayerPrefs.SetInt("Stat." + stat.Name, stat.Value);
		}
	}

	public void Load()
	{
		foreach (FStat stat in Stats.Values)
		{
			// A stat with no saved entry starts at 0.
			stat.Value = PlayerPrefs.GetInt("Stat." + stat.Name, 0);
		}
	}
}
