/// <summary>
/// Shows the current quest as "chapter: name", adding "(Complete!)" when it is done, refreshed on
/// enable, or a blank label when there is no quest.
/// </summary>
public class FQuestSummaryBar : FPanel
{
	public UILabel Text;

	void OnEnable()
	{
		SyncQuest();
	}

	public void SyncQuest()
	{
		FQuest q = FApp.QuestManager.CurrentQuest;
		if (q == null)
		{
			Text.text = string.Empty;
			return;
		}
		Text.text = q.ChapterName + ": " + q.VisibleName + (q.Complete ? " (Complete!)" : string.Empty);
	}
}
