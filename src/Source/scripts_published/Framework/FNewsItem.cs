/*
 * One news item read from XML. Its read state is kept in PlayerPrefs under NewsRead plus its ID
 * rather than in the object, so it persists and is shared by items with the same ID.
 */
using System.Xml;
using UnityEngine;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

public class FNewsItem
{
	protected string mID;
	protected string mTitle;
	protected string mText;
	protected bool mPopup;

	public string ID
	{
		get { return mID; }
	}

	public string Title
	{
		get { return mTitle; }
	}

	public string Text
	{
		get { return mText; }
	}

	// shows itself on the main menu while unread
	public bool Popup
	{
		get { return mPopup; }
	}

	public bool Read
	{
		get { return PlayerPrefs.GetInt("NewsRead" + mID, 0) == 1; }
		// Setting this doesn't flush. FNewsPanel flushes after marking its items.
		set { PlayerPrefs.SetInt("NewsRead" + mID, value ? 1 : 0); }
	}

	public bool LoadXml(XmlElement xml)
	{
		mID = xml.GetAttribute("ID");
		mTitle = xml.GetAttribute("Title");
		mText = xml.InnerText.Trim();
		bool.TryParse(xml.GetAttribute("Popup"), out mPopup);

		// An item without an ID is rejected, because its read flag would have no key of its own.
		if (mID.Length == 0)
		{
			Debug.LogError("News item without an ID: " + mTitle);
			return false;
		}
		return true;
	}
}
