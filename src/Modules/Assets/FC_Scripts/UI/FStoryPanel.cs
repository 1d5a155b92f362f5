/*
 * Forwards story image requests to ImagePanel, turning a quest ID into that quest's StoryImage
 * name. A missing panel, quest manager or quest makes the call do nothing.
 */
using UnityEngine;

public class FStoryPanel : FPanel
{
	public FStoryImagePanel ImagePanel;
	
	public void LoadStoryImage (string imageName)
	{
		if (ImagePanel == null)
		{
			return;
		}
		
		ImagePanel.LoadStoryImage (imageName);
	}
	
	public void LoadStoryImage (int questID)
	{
		if (FApp.QuestManager == null)
		{
			return;
		}
		
		FQuest q = FApp.QuestManager.GetQuest(questID);
		if (q == null)
		{
			return;
		}
		
		this.LoadStoryImage(q.StoryImage);
	}
}
