/*
 * Loads quests from XML chapters into one ordered list and tracks the current quest, which is the
 * first one not complete. Completion is stored per quest name in PreviewLabs.PlayerPrefs. Load
 * reads it back and then picks the current quest, marking any newly reached goals complete on the
 * way.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

public class FQuestManager
{
	protected List<FQuest> mQuests = new List<FQuest>();
	protected FQuest mCurrentQuest;

	public static FQuestManager CreateFromXmlFile(string filename)
	{
		FQuestManager manager = new FQuestManager();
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
		foreach (XmlNode chapter in root.ChildNodes)
		{
			if (chapter.NodeType != XmlNodeType.Element)
			{
				continue;
			}

			string chapterName = (chapter as XmlElement).GetAttribute("Name");
			foreach (XmlNode node in chapter.ChildNodes)
			{
				if (node.NodeType != XmlNodeType.Element)
				{
					continue;
				}

				FQuest quest = new FQuest();
				// The ID is the list count, so only quests that load get IDs, and each ID equals
				// the quest's index for GetQuest(int).
				if (!quest.LoadXml(node as XmlElement, chapterName, mQuests.Count))
				{
					success = false;
				}
				else if (GetQuest(quest.Name) != null)
				{
					Debug.LogError("Duplicate Quest name: " + quest.Name);
				}
				else
				{
					mQuests.Add(quest);
				}
			}
		}
		return success;
	}

	public FQuest CurrentQuest
	{
		get
		{
			return mCurrentQuest;
		}
	}

	// Completes the quests whose goals are reached, in order, and picks the first one left.
	public void PickCurrentQuest()
	{
		mCurrentQuest = null;
		foreach (FQuest quest in mQuests)
		{
			// Quests after the first incomplete one are not checked, so a later goal already
			// reached waits its turn; when all are complete the current quest is null.
			if (!quest.Complete && quest.GoalReached)
			{
				quest.Complete = true;
			}
			if (!quest.Complete)
			{
				mCurrentQuest = quest;
				return;
			}
		}
	}

	public FQuest GetQuest(string name)
	{
		foreach (FQuest quest in mQuests)
		{
			if (quest.Name == name)
			{
				return quest;
			}
		}
		return null;
	}

	public FQuest GetQuest(int id)
	{
		if (id < 0 || id >= mQuests.Count)
		{
			return null;
		}
		return mQuests[id];
	}

	public void Save()
	{
		foreach (FQuest quest in mQuests)
		{
			PlayerPrefs.SetInt("Quest." + quest.Name, quest.Complete ? 1 : 0);
		}
	}

	public void Load()
	{
		foreach (FQuest quest in mQuests)
		{
			// A quest with no saved value starts incomplete.
			quest.Complete = PlayerPrefs.GetInt("Quest." + quest.Name, 0) != 0;
		}
		PickCurrentQuest();
	}
}
