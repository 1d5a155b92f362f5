/*
 * Drives the in-game pause menu and the resume countdown. Pausing opens the button bar in pause
 * mode, and pausing again while it is in that mode starts the countdown. The countdown keeps the
 * world paused, hides the button bar, counts down in real time, then unpauses, restarts the level
 * music and can message a recipient. Leaving the game stops all of this, ends a running world as
 * quit and loads another level.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
public class FGameScreen : FScreen
{
	public FButtonBar ButtonBar;
	public FElevatorPanel ElevatorPanel;
	public FQuestSummaryBar QuestSummaryBar;
	public FKilledBar KilledBar;
	public UILabel CountdownText;
	public float CountdownSeconds = 3.0f;

	public FAnnouncement Announcement
	{
		get { return GetComponentInChildren<FAnnouncement>(); }
	}

	public override void Update()
	{
		base.Update();

		// Escape pauses only when this screen is on top and no popup is open.
		if (Input.GetKeyDown(KeyCode.Escape) && this == FApp.HUD.TopScreen && !FApp.HUD.PopupsOpen())
		{
			ButtonPause();
		}
	}

	public void ButtonPause()
	{
		if (ButtonBar.On)
		{
			if (ButtonBar.Mode == FButtonBar.Modes.Pause)
			{
				// A negative length makes the countdown use CountdownSeconds.
				ShowCountdownCountdown(-1.0f, null, string.Empty);
			}
			return;
		}
		if (FApp.World == null || FApp.World.Active == false)
		{
			return;
		}
		// Stopping any countdown first keeps it from unpausing the world under the pause menu.
		StopCountdown();
		FApp.World.Paused = true;
		FApp.SoundManager.PlaySoundSet("ButtonPress");
		ButtonBar.TurnOn(FButtonBar.Modes.Pause);
	}

	public void ShowCountdownCountdown(float seconds, GameObject recipient, string method)
	{
		StopCountdown();
		StartCoroutine(Countdown(0.0f, seconds < 0.0f ? CountdownSeconds : seconds, recipient, method));
	}

	public void ShowCountdownDelayed(float delay)
	{
		StopCountdown();
		StartCoroutine(Countdown(delay, CountdownSeconds, null, string.Empty));
	}

	// Real time: the world is paused meanwhile.
	protected IEnumerator Countdown(float delay, float seconds, GameObject recipient, string method)
	{
		FApp.World.Paused = true;
		float end = Time.realtimeSinceStartup + delay;
		while (Time.realtimeSinceStartup < end)
		{
			yield return null;
		}
		CloseButtonBar();
		NGUITools.SetActive(CountdownText.gameObject, true);
		end = Time.realtimeSinceStartup + seconds;
		while (Time.realtimeSinceStartup < end)
		{
			// Rounds up, so 2.1 seconds left shows 3, and the final 0.3 seconds show 1.
			CountdownText.text = Mathf.CeilToInt(end - Time.realtimeSinceStartup).ToString();
			yield return null;
		}
		NGUITools.SetActive(CountdownText.gameObject, false);
		FApp.World.Paused = false;
		FApp.SoundManager.PlayMusic("LevelTheme");
		if (recipient != null && !string.IsNullOrEmpty(method))
		{
			recipient.SendMessage(method);
		}
	}

	protected void StopCountdown()
	{
		// This stops every coroutine on the screen, not just the countdown, and it is what keeps
		// two countdowns from running at once.
		StopAllCoroutines();
		NGUITools.SetActive(CountdownText.gameObject, false);
	}

	// FButtonBar hides these for one mode and never shows them again, and leaves the extra life bar on after the death bar.
	protected void CloseButtonBar()
	{
		if (ButtonBar.On)
		{
			ButtonBar.TurnOff();
		}
		NGUITools.SetActive(ButtonBar.ExtraLifeBar.gameObject, false);
		NGUITools.SetActive(KilledBar.gameObject, false);
		NGUITools.SetActive(ButtonBar.DeathText.gameObject, true);
		NGUITools.SetActive(ButtonBar.StoreButton, true);
		NGUITools.SetActive(ButtonBar.PlayAgainButton, true);
		NGUITools.SetActive(ButtonBar.NukeProgressObject, true);
	}

	protected void LeaveGame(string levelName)
	{
		StopCountdown();
		CloseButtonBar();
		NGUITools.SetActive(ElevatorPanel.gameObject, false);
		if (FApp.World != null && FApp.World.Active)
		{
			// Finishing first reports the game as quit before the new level replaces it.
			FApp.World.FinishGame(FWorld.GameOverReason.Quit);
		}
		FApp.LoadLevel(levelName);
	}

	public void ButtonMainMenu()
	{
		LeaveGame("MainMenu");
	}

	public void ButtonRetryLevel()
	{
		LeaveGame("testgenerate2");
	}

	public void ButtonQuests()
	{
		FApp.HUD.AddScreen(FApp.HUD.QuestScreen, false);
	}

	public void ButtonOptions()
	{
		FApp.HUD.AddScreen(FApp.HUD.OptionScreen, false);
	}

	public void ButtonBonusCards()
	{
		FApp.HUD.TurnOnBonusCardScreen();
	}

	public void ButtonStats()
	{
		FApp.HUD.TurnOnStatsScreen();
	}

	public void ButtonResourceStore()
	{
		FApp.HUD.TurnOnBonusCardScreen("TabResource");
	}
}
