/*
 * Holds one quest from XML: a goal value for a named stat, plus its chapter and story image. The
 * goal is met once that stat in FApp.StatManager reaches it, and Complete records the quest as
 * done.
 */
using System.Xml;
using UnityEngine;

public class FQuest
{
	protected int mID;
	protected string mName;
	protected string mChapterName;
	protected string mVisibleName;
	protected string mStoryImage;
	protected string mStat;
	protected int mGoal;
	protected bool mComplete;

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

	public string ChapterName
	{
		get
		{
			return mChapterName;
		}
	}

	public string VisibleName
	{
		get
		{
			return mVisibleName;
		}
	}

	// image under Resources/QuestImages
	public string StoryImage
	{
		get
		{
			return mStoryImage;
		}
	}

	public bool Complete
	{
		get
		{
			return mComplete;
		}
		set
		{
			mComplete = value;
		}
	}

	public bool GoalReached
	{
		get
		{
			FStat stat;
			// An unknown stat counts as not reached.
			return FApp.StatManager.Stats.TryGetValue(mStat, out stat) && stat.Value >= mGoal;
		}
	}

	public bool LoadXml(XmlElement root, string chapterName, int id)
	{
		// The ID comes from the manager, not from the XML.
		mID = id;
		mChapterName = chapterName;
		mName = root.GetAttribute("Name");
		mVisibleName = root.GetAttribute("VisibleName");
		mStoryImage = root.GetAttribute("StoryImage");
		mStat = root.GetAttribute("Stat");
		if (string.IsNullOrEmpty(mName) || !FParse.TryInt(root.GetAttribute("Goal"), out mGoal))
		{
			Debug.LogError("Quest '" + mName + "' needs a Name and a Goal.");
			return false;
		}
		// The stat manager must be loaded before the quests, because a quest that names a stat it
		// lacks is rejected.
		if (FApp.StatManager == null || !FApp.StatManager.Stats.ContainsKey(mStat))
		{
			Debug.LogError("Quest '" + mName + "' has an unknown Stat: " + mStat);
			return false;
		}
		return true;
	}
}
