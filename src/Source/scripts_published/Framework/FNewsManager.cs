/*
 * Keeps a static list of news items parsed from an XML feed and derives from it the unread count
 * and whether any unread item is a popup. RequestNewsUpdate starts a download at most once per
 * cSecondsBetweenUpdates of real time unless forced. LoadFeed runs when that download succeeds,
 * replaces the whole list and refreshes the open main menu's count.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;

public class FNewsManager
{
	public const float cSecondsBetweenUpdates = 600f;

	protected static List<FNewsItem> mItems = new List<FNewsItem>();
	protected static float mLastRequestTime = -1f;

	public static List<FNewsItem> Items
	{
		get { return mItems; }
	}

	public static int NewCount
	{
		get { return mItems.FindAll(item => !item.Read).Count; }
	}

	public static bool NewPopup
	{
		get { return mItems.Exists(item => !item.Read && item.Popup); }
	}

	public static void Init()
	{
		RequestNewsUpdate();
	}

	public static void RequestNewsUpdate(bool force = false)
	{
		if (!force && mLastRequestTime >= 0f && Time.realtimeSinceStartup - mLastRequestTime < cSecondsBetweenUpdates)
		{
			return;
		}
		if (string.IsNullOrEmpty(FConfig.NewsURL))
		{
			Debug.LogError("NewsURL is not set in the config");
			return;
		}

		// Stamped before downloading, so a failed fetch still holds off unforced requests for the
		// full interval.
		mLastRequestTime = Time.realtimeSinceStartup;
		// A relative NewsURL resolves against the data folder as a file URI.
		string url = new Uri(new Uri("file://" + Application.dataPath), FConfig.NewsURL).AbsoluteUri;
		FDownloadManager.DownloadURL(url, true, true, force ? 0f : cSecondsBetweenUpdates).Succeeded += LoadFeed;
	}

	protected static void LoadFeed(FDownloadEntry entry)
	{
		List<FNewsItem> items = new List<FNewsItem>();
		try
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(new MemoryStream(entry.Bytes));
			foreach (XmlNode node in doc.DocumentElement.ChildNodes)
			{
				FNewsItem item = new FNewsItem();
				if (node.NodeType == XmlNodeType.Element && item.LoadXml(node as XmlElement))
				{
					items.Add(item);
				}
			}
		}
		catch (Exception ex)
		{
			Debug.LogError("Failed to load/parse news feed: " + ex);
			return;
		}

		mItems = items;
		if (FApp.HUD != null && FApp.HUD.MainMenu != null && FApp.HUD.MainMenu.On)
		{
			FApp.HUD.MainMenu.SyncNewsCount();
		}
	}
}
