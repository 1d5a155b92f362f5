/*
 * A text panel for editing a file on disk. Show fills the shared editor from the file and opens
 * it. ButtonSave writes the label text back, sends the given message name to the recipient, then
 * closes the panel.
 */
using System.IO;
using UnityEngine;

public class FDebugFileEditor : MonoBehaviour
{
	public UILabel Text;

	protected string mPath;
	protected string mMessage;
	protected GameObject mRecipient;

	public static void Show(string path, string message, GameObject recipient)
	{
		FDebugFileEditor editor = FApp.HUD.DebugFileEditor;
		editor.mPath = path;
		editor.mMessage = message;
		// With no recipient, the message goes to the editor itself, so a message such as
		// FAppConfigSaved reaches the handler below.
		editor.mRecipient = (recipient != null) ? recipient : editor.gameObject;
		NGUITools.SetActive(editor.gameObject, true);
		// A missing file opens as empty text, and saving then creates it.
		editor.Text.text = File.Exists(path) ? File.ReadAllText(path) : string.Empty;
	}

	public void ButtonSave()
	{
		File.WriteAllText(mPath, Text.text);
		mRecipient.SendMessage(mMessage, gameObject, SendMessageOptions.DontRequireReceiver);
		ButtonCancel();
	}

	public void ButtonCancel()
	{
		NGUITools.SetActive(gameObject, false);
	}

	void FAppConfigSaved()
	{
		FApp.ConfigSaved();
	}
}
