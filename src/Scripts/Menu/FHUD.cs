/*
 * The persistent menu root. It registers itself with FApp, survives scene loads, and keeps a stack
 * of screens whose last entry is the top screen. AddScreen and RemoveScreen push and pop that
 * stack, turning screens off and on. The TurnOn helpers set up popup panels, which stand outside
 * the stack. A count per texture decides when UnloadTexture releases an asset.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FHUD : MonoBehaviour
{
	public FMainMenu MainMenu;
	public FOptionScreen OptionScreen;
	public FBonusCardScreen BonusCardScreen;
	public FStatScreen StatScreen;
	public FQuestScreen QuestScreen;
	public FPanel QuestCompleteScreen;
	public FScreen LoadScreen;
	public FGameScreen GameScreen;

	public FOkPanel OkPanel;
	public FPOPPanel POPPanel;
	public FWaitPanel WaitPanel;
	public FWaitPanel RestorePurchasesPanel;
	public FOkPanel CreditsPanel;
	public FOkPanel AboutPanel;
	public FNewsPanel NewsPanel;
	public FDebugFileEditor DebugFileEditor;

	/// <summary>
	/// The screen stack, bottom first. A screen appears in it at most once.
	/// </summary>
	protected List<FScreen> mScreens = new List<FScreen>();
	/// <summary>
	/// The number of outstanding loads for each texture.
	/// </summary>
	protected Dictionary<Texture, int> mTextures = new Dictionary<Texture, int>();

	public FScreen TopScreen
	{
		get { return (mScreens.Count > 0) ? mScreens[mScreens.Count - 1] : null; }
	}

	void Awake()
	{
		FApp.HUD = this;
		DontDestroyOnLoad(gameObject);
	}

	// Back in the main menu scene from a level: the menu replaces the game's screens.
	void OnLevelWasLoaded(int level)
	{
		// TopScreen is null until StartScreens has added the menu, so the first load of this scene
		// leaves start-up to AppInitComplete.
		if (Application.loadedLevelName == "MainMenu" && TopScreen != null)
		{
			AddScreen(MainMenu, true);
		}
	}

	public void AppInitComplete()
	{
		StartCoroutine(StartScreens());
	}

	protected IEnumerator StartScreens()
	{
		// Each screen is switched on for one frame and back off, so its Unity start-up runs before
		// the menu is shown.
		FScreen[] screens = { MainMenu, OptionScreen, BonusCardScreen, StatScreen, QuestScreen };
		foreach (FScreen s in screens)
		{
			NGUITools.SetActive(s.gameObject, true);
		}
		yield return null;
		foreach (FScreen s in screens)
		{
			NGUITools.SetActive(s.gameObject, false);
		}
		AddScreen(MainMenu, true);
	}

	// removeOthers: turn off and drop every screen first; hideTop: turn the top off until this one is removed, else it stays on beneath.
	public void AddScreen(FScreen screen, bool removeOthers, bool hideTop = true)
	{
		PushScreen(screen, removeOthers, hideTop);
		// TurnOn comes after the push, so the screen is already TopScreen while it turns on.
		screen.TurnOn();
	}

	protected void PushScreen(FScreen screen, bool removeOthers, bool hideTop)
	{
		FScreen top = TopScreen;
		if (removeOthers)
		{
			foreach (FScreen s in mScreens)
			{
				// The incoming screen is skipped, so a screen that is already on isn't turned off
				// and straight back on.
				if (s != screen && s.On)
				{
					s.TurnOff();
				}
			}
			mScreens.Clear();
		}
		else if (hideTop && top != null && top != screen)
		{
			top.TurnOff();
		}
		// Removing first moves a screen already in the stack to the top instead of listing it
		// twice.
		mScreens.Remove(screen);
		mScreens.Add(screen);
	}

	// showTop: turn the screen now on top back on if it was hidden.
	public void RemoveScreen(FScreen screen, bool showTop = true)
	{
		// A screen not in the stack is still turned off.
		mScreens.Remove(screen);
		screen.TurnOff();

		FScreen top = TopScreen;
		// A screen left on beneath (hideTop false) isn't turned on again.
		if (showTop && top != null && top.Off)
		{
			top.TurnOn();
		}
	}

	public bool IsScreenInStack(FScreen screen)
	{
		return mScreens.Contains(screen);
	}

	public bool PopupsOpen()
	{
		// Open means active in the hierarchy. An unassigned panel counts as closed.
		return IsOpen(OkPanel) || IsOpen(POPPanel) || IsOpen(WaitPanel) || IsOpen(RestorePurchasesPanel) || IsOpen(CreditsPanel)
			|| IsOpen(AboutPanel) || IsOpen(NewsPanel) || IsOpen(BonusCardScreen.BonusPopup) || IsOpen(DebugFileEditor);
	}

	protected static bool IsOpen(Component c)
	{
		return c != null && c.gameObject.activeInHierarchy;
	}

	public void TurnOnOkPanel(string title, string text, GameObject recip = null, string method = null)
	{
		NGUITools.SetActive(OkPanel.OkButton, true);
		OkPanel.TurnOnOk(title, text, recip, method);
	}

	public void TurnOnYesNoPanel(string title, string text, GameObject okRecip, string okMethod, GameObject cancelRecip = null, string cancelMethod = null)
	{
		NGUITools.SetActive(OkPanel.YesButton, true);
		NGUITools.SetActive(OkPanel.NoButton, true);
		OkPanel.TurnOnYesNo(title, text, okRecip, okMethod, cancelRecip, cancelMethod);
	}

	public void TurnOnPOPPanel(string text, FIAPPack pack, GameObject recip, string buyMethod, string storeMethod, string cancelMethod)
	{
		POPPanel.TurnOn(text, pack, recip, buyMethod, storeMethod, cancelMethod);
	}

	public void TurnOnWaitPanel(string text, string successText, string failureText)
	{
		TurnOnWaitPanel(WaitPanel, text, successText, failureText);
	}

	public void ShowWaitPanelResult(bool success)
	{
		WaitPanel.ShowResult(success);
	}

	public void TurnOnRestorePurchasesPanel()
	{
		TurnOnWaitPanel(RestorePurchasesPanel, "Restoring your purchases...", "Your purchases have been restored.", "Unable to restore your purchases at this time.");
	}

	public void ShowRestorePurchasesResult(bool success)
	{
		RestorePurchasesPanel.ShowResult(success);
	}

	protected static void TurnOnWaitPanel(FWaitPanel panel, string text, string successText, string failureText)
	{
		// The result strings are stored on the panel before it opens, and the text and spinner are
		// set after TurnOn, so the panel shows its waiting state.
		panel.SuccessString = successText;
		panel.FailureString = failureText;
		panel.TurnOn();
		panel.Text.text = text;
		NGUITools.SetActive(panel.Spinner, true);
	}

	public void TurnOnCreditsPanel(GameObject recip, string method)
	{
		// Reuses the label's current text as the body, so the credits come from the panel's own
		// label.
		CreditsPanel.TurnOnOk("Credits", CreditsPanel.Text.text, recip, method);
	}

	public void TurnOnAboutPanel(GameObject recip, string method)
	{
		AboutPanel.TurnOnOk("About", "Monster Crew\nVersion " + FVersionInfo.GetVersionString(), recip, method);
	}

	public void TurnOnNewsPanel(GameObject recip, string method)
	{
		NewsPanel.TurnOn(recip, method);
	}

	public void TurnOnStatsScreen()
	{
		StatScreen.OpenMode = FStatScreen.Modes.Stats;
		AddScreen(StatScreen, false, true);
	}

	public void TurnOnScoreScreen()
	{
		StatScreen.OpenMode = FStatScreen.Modes.Scores;
		AddScreen(StatScreen, false, true);
	}

	public void TurnOnBonusCardScreen(string popupItem = null)
	{
		// Pushed without AddScreen, because this screen's TurnOn takes the item to pop up.
		PushScreen(BonusCardScreen, false, true);
		BonusCardScreen.TurnOn(popupItem);
	}

	public void TurnOnQuestScreenStoryMode()
	{
		AddScreen(QuestScreen, false, true);
		QuestScreen.ShowStory();
	}

	public void ScoresUpdated()
	{
		StatScreen.ScoresUpdated();
	}

	public void LoadLevel(string levelName)
	{
		FApp.LoadLevel(levelName);
	}

	public void ClearTap()
	{
		Input.ResetInputAxes();
	}

	public void LoadedTexture(Texture tex)
	{
		if (tex == null)
		{
			return;
		}
		int count;
		// TryGetValue leaves count at 0 for a new texture, so the first load stores 1.
		mTextures.TryGetValue(tex, out count);
		mTextures[tex] = count + 1;
	}

	public void UnloadTexture(Texture tex)
	{
		if (tex == null)
		{
			return;
		}
		int count;
		// An unknown texture also reads 0 and is unloaded at once. A texture loaded twice needs
		// two unloads before Resources.UnloadAsset runs.
		mTextures.TryGetValue(tex, out count);
		if (count > 1)
		{
			mTextures[tex] = count - 1;
			return;
		}
		mTextures.Remove(tex);
		Resources.UnloadAsset(tex);
	}
}
