/*
 * Shows every news item in one label and marks each one read. Unread items get a NEW! prefix, the
 * read flags are flushed to storage at once, and closing sends the given method name to the
 * recipient.
 */
using UnityEngine;

public class FNewsPanel : MonoBehaviour
{
	public UILabel Text;

	protected GameObject mRecipient;
	protected string mRecipientMethod;

	public void TurnOn(GameObject recipient, string method)
	{
		mRecipient = recipient;
		mRecipientMethod = method;
		NGUITools.SetActive(gameObject, true);

		string text = string.Empty;
		foreach (FNewsItem item in FNewsManager.Items)
		{
			text += (item.Read ? string.Empty : "NEW! ") + item.Title + "\n" + item.Text + "\n\n";
			// Items are marked read while the text is built, so the NEW! tag appears only the
			// first time an item is shown here.
			item.Read = true;
		}
		PreviewLabs.PlayerPrefs.Flush();

		if (Text != null)
		{
			// TrimEnd drops the blank lines after the last item.
			Text.text = text.Length > 0 ? text.TrimEnd() : "No news right now.";
		}
	}

	public void ButtonClose()
	{
		NGUITools.SetActive(gameObject, false);
		if (mRecipient != null && !string.IsNullOrEmpty(mRecipientMethod))
		{
			mRecipient.SendMessage(mRecipientMethod, gameObject, SendMessageOptions.DontRequireReceiver);
		}
	}
}
