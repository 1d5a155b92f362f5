/*
 * A screen showing the current quest's chapter and name, with a story panel for the quest's story
 * image. Escape or the back button removes the screen from the HUD stack and reopens the screen
 * beneath.
 */
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
public class FQuestScreen : FScreen
{
	public UILabel ChapterName;
	public UILabel QuestName;
	public FStoryPanel StoryPanel;

	public override void Update()
	{
		base.Update();

		// Acts only when this is the top screen and no popup is open, so each Escape closes one
		// layer.
		if (Input.GetKeyDown(KeyCode.Escape) && this == FApp.HUD.TopScreen && !FApp.HUD.PopupsOpen())
		{
			ButtonBack();
		}
	}

	public void ButtonBack()
	{
		FApp.HUD.RemoveScreen(this, true);
	}

	public void ButtonStory()
	{
		FApp.PlayIntroMovie();
	}

	public override void TurnOn()
	{
		base.TurnOn();

		// The story panel starts hidden each time. TurnOnQuestScreenStoryMode opens it after this
		// call.
		NGUITools.SetActive(StoryPanel.gameObject, false);

		FQuest q = FApp.QuestManager.CurrentQuest;
		if (q != null)
		{
			ChapterName.text = q.ChapterName;
			QuestName.text = q.VisibleName;
		}
		else
		{
			ChapterName.text = string.Empty;
			QuestName.text = "No quest right now.";
		}

		FApp.TrackScreenView("QuestScreen");
	}

	public void ShowStory()
	{
		FQuest q = FApp.QuestManager.CurrentQuest;
		// With no current quest, the story panel stays closed.
		if (q == null)
		{
			return;
		}

		StoryPanel.TurnOn();
		StoryPanel.LoadStoryImage(q.ID);
	}
}
