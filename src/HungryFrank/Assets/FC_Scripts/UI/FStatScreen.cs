/*
 * Shows a scrollable grid of rows that switches between a stats tab and a scores tab. Start fits
 * the panel's clip width to the screen shape and builds a fixed pool of row objects once.
 * SyncStats and SyncScores then fill rows from the front of that pool, hide the rest, rename rows
 * so the grid orders them, and re-lay out the grid. The current tab is kept in mMode, which the
 * tab buttons and ScoresUpdated read. TurnOn chooses the first tab from OpenMode, so OpenMode has
 * to be set before the screen is turned on.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

[RequireComponent(typeof(UIPanel))]
public class FStatScreen : FScreen
{
	public enum Modes
	{
		Stats = 0,
		Scores = 1
	}

	public UIDraggablePanel StatPanel;
	public UIGrid StatGrid;
	public int NumberStatGridItemsToAllocate = 30;
	public float ClipWidthAt1024;
	public GameObject StatGridItem;
	public GameObject AchievementButton;
	public GameObject LeaderboardButton;
	public UISprite[] ButtonTabBorders;
	public UISprite[] ButtonTabBackgrounds;

	protected List<FStatScreenEntry> mStats;
	protected bool mClippingSet;
	protected Modes mMode = Modes.Stats;

	public Modes OpenMode { get; set; }
	
	void Start()
	{
		mMode = Modes.Stats;
		OpenMode = Modes.Stats;
		mClippingSet = true;
		if (StatPanel != null)
		{
			UIPanel p = StatPanel.GetComponent<UIPanel>();
			if (p != null)
			{
				Vector4 v = p.clipRange;
				// Scales the width for a layout that is 768 units high, then rounds up. For
				// example, with ClipWidthAt1024 = 1000 a 1024x768 screen keeps 1000, while a
				// 1136x640 screen gives 1000/1024*1136*768/640 = 1331.25, which becomes 1332.
				v.z = Mathf.CeilToInt(ClipWidthAt1024 / 1024.0f * Screen.width * 768 / Screen.height);
				p.clipRange = v;
			}
		}

		StatPanel.ResetPosition();
		AllocateGridItems();
	}

	/// <summary>
	/// Rows are kept only when the spawned child has an FStatScreenEntry, so mStats.Count can end
	/// up below NumberStatGridItemsToAllocate. A missing prefab or grid leaves the list empty.
	/// </summary>
	protected void AllocateGridItems()
	{
		if (mStats == null)
		{
			mStats = new List<FStatScreenEntry>();
		}
		else
		{
			mStats.Clear();
		}

		if (StatGridItem == null || StatGrid == null)
		{
			return;
		}

		for (int i = 0; i < NumberStatGridItemsToAllocate; i++)
		{
			GameObject newChild = NGUITools.AddChild(StatGrid.gameObject, StatGridItem);
			if (newChild == null)
			{
				break;
			}

			FStatScreenEntry entry = newChild.GetComponent<FStatScreenEntry>();
			if (entry != null)
			{
				mStats.Add(entry);
			}
		}
	}

	protected void SetTab(Modes m)
	{
		mMode = m;

		// Tabs are indexed by enum value, with 0 for stats and 1 for scores. ButtonTabBackgrounds
		// is read with the same index, so it needs at least as many elements as ButtonTabBorders.
		for (int i = 0; i < ButtonTabBorders.Length; i++)
		{
			if (ButtonTabBorders[i] != null)
			{
				if (i == (int)m)
				{
					ButtonTabBorders[i].spriteName = "button_purp_border_tab_on";
				}
				else
				{
					ButtonTabBorders[i].spriteName = "button_purp_border_tab_off";
				}
			}

			if (ButtonTabBackgrounds[i] != null)
			{
				if (i == (int)m)
				{
					ButtonTabBackgrounds[i].color = Color.yellow;
				}
				else
				{
					ButtonTabBackgrounds[i].color = Color.white;
				}
			}
		}

		switch (mMode)
		{
			case Modes.Stats: FApp.TrackScreenView("StatScreen"); break;
			case Modes.Scores: FApp.TrackScreenView("ScoreScreen"); break;
		}
	}

	public override void Update()
	{
		base.Update();
		// Escape closes the screen only when it is the top screen and no popup is open.
		if (Input.GetKeyDown(KeyCode.Escape)
			&& this == FApp.HUD.TopScreen
			&& !FApp.HUD.PopupsOpen())
		{
			this.ButtonBack();
		}
	}

	public void ButtonBack()
	{
		FApp.HUD.RemoveScreen(this, true);
	}

	public void ButtonLeaderboards()
	{
		FLeaderboardManager.ShowLeaderboardUI();
	}

	public void ButtonAchievements()
	{
		FAchievementManager.ShowAchievementsUI();
	}

	public void ButtonTabStats()
	{
		// Pressing the tab that is already active does nothing and plays no sound.
		if (mMode != Modes.Stats)
		{
			FApp.SoundManager.PlaySoundSet("ButtonPress");
			SyncStats();
		}
	}

	public void ButtonTabScores()
	{
		if (mMode != Modes.Scores)
		{
			FApp.SoundManager.PlaySoundSet("ButtonPress");
			this.SyncScores();
		}
	}

	protected void SyncStats()
	{
		if (FApp.StatManager == null)
		{
			return;
		}

		this.SetTab(Modes.Stats);
		Dictionary<string, FStat> stats = FApp.StatManager.Stats;
		int cnt = 0;

		foreach (KeyValuePair<string, FStat> pair in stats)
		{
			FStat stat = pair.Value;
			if (stat == null)
			{
				continue;
			}

			if (!stat.Visible)
			{
				continue;
			}

			// cnt is the next free row in the pool. Stats arrive in dictionary order, and the grid
			// reorders them by the SortKey written into each row's name.
			FStatScreenEntry entry = mStats[cnt];
			if (entry != null)
			{
				if (!entry.gameObject.activeSelf)
				{
					NGUITools.SetActive(entry.gameObject, true);
				}

				entry.SetData(stat);

				// set name so we can sort properly
				entry.name = stat.SortKey;
			}

			cnt = cnt + 1;
			// The loop stops right after the last pool row is filled, so mStats[cnt] never indexes
			// past the pool.
			if (cnt >= mStats.Count)
			{
				Debug.LogError("StatScreen Grid does not have enough items to show all stats; add more.");
				break;
			}
		}

		// Hides rows left over from an earlier, longer fill.
		for (; cnt < mStats.Count; cnt++)
		{
			NGUITools.SetActive(mStats[cnt].gameObject, false);
		}

		if (StatGrid != null)
		{
			StatGrid.Reposition();
		}

		if (StatPanel != null)
		{
			StatPanel.ResetPosition();
		}

	}

	/// <summary>
	/// ScoresUpdated passes false so that it redraws only from scores already held.
	/// </summary>
	protected void SyncScores(bool askForRefresh = true)
	{
		if (askForRefresh)
		{
			FFacebook.RefreshLocalPlayerInfo();
			FLeaderboardManager.Refresh();
		}

		this.SetTab(Modes.Scores);
		int cnt = 0;

		List<FScoreEntry> scores = new List<FScoreEntry>();
		if (FFacebook.IsLoggedIn() && FFacebook.FriendScores != null)
		{
			foreach (FFacebookFriend friend in FFacebook.FriendScores)
			{
				scores.Add(new FScoreEntry(friend.Name, friend.Score, FScoreEntryTypes.Facebook, friend.ProfileImage));
			}
		}
		else
		{
			// When the player is not logged in, the first row becomes a connect prompt and takes
			// pool slot 0.
			FStatScreenEntry entry = mStats[cnt];
			if (entry != null)
			{
				if (!entry.gameObject.activeSelf)
				{
					NGUITools.SetActive(entry.gameObject, true);
				}

				entry.SetData("Connect to see friends!", "FacebookButton");
				entry.name = "000";
			}

			cnt = cnt + 1;
		}

		foreach (FScoreEntry entry in FLeaderboardManager.Scores)
		{
			scores.Add(entry);
		}

		// sort and show top scores
		scores = scores.OrderByDescending(o => o.Score).ToList<FScoreEntry>();

		for (int i = 0; i < scores.Count && cnt < this.NumberStatGridItemsToAllocate; cnt++, i++)
		{
			// Each row is named 1000000000 minus its score, padded to 10 digits, so higher scores
			// get smaller names and come first. For example, a score of 12345 gives "0999987655".
			// The "000" message rows sort ahead of these.
			FStatScreenEntry entry = mStats[cnt];
			if (entry != null)
			{
				if (!entry.gameObject.activeSelf)
				{
					NGUITools.SetActive(entry.gameObject, true);
				}

				entry.SetData(scores[i]);

				// set name so we can sort properly
				entry.name = (1000000000 - scores[i].Score).ToString("D10");
			}
		}

		// no scores yet?
		if (cnt == 0)
		{
			// cnt can be 0 here only when the player is logged in and no friend or leaderboard
			// score exists.
			FStatScreenEntry entry = mStats[cnt];
			if (entry != null)
			{
				if (!entry.gameObject.activeSelf)
				{
					NGUITools.SetActive(entry.gameObject, true);
				}

				entry.SetData("No scores available.", "FacebookButton");
				entry.name = "000";
			}

			cnt = cnt + 1;
		}

		// Rows that were not filled are hidden.
		for (; cnt < mStats.Count; cnt++)
		{
			NGUITools.SetActive(mStats[cnt].gameObject, false);
		}

		if (StatGrid != null)
		{
			StatGrid.Reposition();
		}

		if (StatPanel != null)
		{
			StatPanel.ResetPosition();
		}

	}

	/// <summary>
	/// Rows are filled before the achievement and leaderboard buttons are hidden.
	/// </summary>
	public override void TurnOn()
	{
		base.TurnOn();

		switch (OpenMode)
		{
			case Modes.Stats: this.SyncStats(); break;
			case Modes.Scores: this.SyncScores(); break;
		}

		if (AchievementButton != null)
		{
			NGUITools.SetActive(AchievementButton, false);
		}

		if (LeaderboardButton != null)
		{
			NGUITools.SetActive(LeaderboardButton, false);
		}
	}

	public override void TurnOff()
	{
		// The checkpoint and analytics event are logged only while the screen is active in the
		// hierarchy.
		if (gameObject.activeInHierarchy)
		{
			FTestFlight.PassCheckpoint("TurnOffStatScreen");
			FFlurry.LogEvent("TurnOffStatScreen");
		}
		base.TurnOff();
	}

	public void ScoresUpdated()
	{
		//refresh score screen
		if (!this.On)
		{
			return;
		}

		if (mMode != Modes.Scores)
		{
			return;
		}

		SyncScores(false);
	}
}
