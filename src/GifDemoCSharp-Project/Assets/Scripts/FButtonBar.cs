/*
 * Runs the button bar shown on pause and on game over. TurnOn records the mode, plays the matching
 * in-animation, fades the screen behind the bar, and fills either the pause text, store badge and
 * bomb progress, or the death text and run stats. Button handlers ignore input while ButtonsActive
 * is false. In Pause mode they ask for confirmation through a yes/no panel; in Death mode they
 * finish the game first and then act. On death, TurnOn starts a real-time timer that Update checks
 * to show an ad shortly after. TurnOff plays the out-animation, and DialogFadeOutFinish completes
 * the shutdown when it ends.
 */
using UnityEngine;

public class FButtonBar : FPanel
{
    public enum Modes {
        Pause,
        Death
    };
	
	public FPanel PauseTextPanel;
	
	public FExtraLifePanel ExtraLifeBar;
	
	public GameObject PauseButton;
	
	public GameObject StoreButton;

	public GameObject PlayAgainButton;

	public FUIScreenFade ScreenFade;
	
	public UILabel PauseText;
	
	public UILabel DeathText;
	
	public UILabel DebugInfo;
	
	public GameObject DebugReportBug;

	public GameObject StoreNotif;
	
	public UILabel StoreNotifCount;

    public GameObject DeathStats;

    public UILabel DeathStatCoins;

    public UILabel DeathStatDistance;

    public UILabel DeathStatFloor;

    public UILabel DeathStatTime;

    public UILabel NukeProgressText;

    public GameObject NukeProgressObject;

	public float ElevatorFadeAlpha = 0.7f;
	
	public float NormalFadeAlpha = 0.3f;
	
	public const float cSecondsBeforeShowingAd = 0.25f;
	
	/// <summary>
	/// Holds the realtimeSinceStartup value taken when the death bar opened; -1 means no ad is
	/// pending.
	/// </summary>
	protected float mAdTimer = -1.0f;
	
	// ================================================================================================

	public Modes Mode
	{
		get; 
		set;
	}

	/// <summary>
	/// Set false by the interstitial-shown callback and back to true when the interstitial closes,
	/// so taps cannot reach the bar while an ad covers it.
	/// </summary>
	public bool ButtonsActive
	{
		get;
		set;
	}
	
	// ================================================================================================
	
	// Use this for initialization
	private void Start() 
	{
	}
	
	// Update is called once per frame
	protected void Update()
	{
		// Uses real time, so the 0.25 s delay still runs if the game's time scale is stopped.
		// While the killed bar is on and refuses an ad, the timer stays armed and the check
		// repeats every frame.
		if (mAdTimer > 0.0f) 
		{
			float elapsed = Time.realtimeSinceStartup - mAdTimer;
			if (elapsed > cSecondsBeforeShowingAd)
			{
				if (FApp.HUD.GameScreen.KilledBar == null || FApp.HUD.GameScreen.KilledBar.Off || FApp.HUD.GameScreen.KilledBar.CanShowAd())
				{
					FAdManager.PossiblyShowAd();
					mAdTimer = -1.0f;
				}
			}
		}
	}

	public void ButtonMainMenu()
	{
		if (ButtonsActive == false)
			return;

		if (Mode == Modes.Pause)
		{
			FApp.SoundManager.PlaySoundSet("ButtonPress");
			// The yes/no panel calls GameScreen's ButtonMainMenu only if the player confirms, so
			// the run is not ended by a single tap.
			FApp.HUD.TurnOnYesNoPanel("Your game is still alive!", "You may lose progress if you quit now.\n\nDo you really want to go to the Main Menu?", FApp.HUD.GameScreen.gameObject, "ButtonMainMenu");
		}	
		else if (Mode == Modes.Death)
		{
			// Ends the run as a death before leaving, so the game-over handling in FWorld runs
			// before the screen changes.
			FinishGame();
			FApp.SoundManager.PlaySoundSet("UI_InfoMenu_MainMenu");
			FApp.HUD.GameScreen.ButtonMainMenu();
		}
	}

    public void ButtonPlayAgain()
    {
        if (ButtonsActive == false)
            return;

        if (Mode == Modes.Pause)
        {
            FApp.SoundManager.PlaySoundSet("ButtonPress");
            FApp.HUD.TurnOnYesNoPanel("Your game is still alive!", "You may lose progress if you Restart now.\n\nDo you really want to Restart?", FApp.HUD.GameScreen.gameObject, "ButtonRetryLevel");
        }
        else if (Mode == Modes.Death)
        {
            FinishGame();
            FApp.SoundManager.PlaySoundSet("UI_InfoMenu_Resume");
            FApp.HUD.GameScreen.ButtonRetryLevel();
            // Restarting after death counts as a new game start for stats and switches back to the
            // level music.
            FApp.StatManager.Event(null, FStat.StatAction.GameStart, 1);
            FApp.SoundManager.PlayMusic("LevelTheme");
        }
    }
	
	public void ButtonQuests()
	{
		if (ButtonsActive == false)
			return;

		FApp.HUD.GameScreen.ButtonQuests();
	}
	
	public void ButtonOptions()
	{
		if (ButtonsActive == false)
			return;

		FApp.HUD.GameScreen.ButtonOptions();
	}
		
	public void ButtonStore()
	{
		if (ButtonsActive == false)
			return;
		
		FApp.HUD.GameScreen.ButtonBonusCards();
	}
	
	public void ButtonStats()
	{
		if (ButtonsActive == false)
			return;
		
		FApp.HUD.GameScreen.ButtonStats();
	}

	public void TurnOn(Modes mode)
	{
        Mode = mode;
		ButtonsActive = true;
		if (Mode == Modes.Pause) {
            base.TurnOn("ButtonBarInPause");
        }
        else {
            base.TurnOn("ButtonBarIn");
        }
		
		if (ScreenFade != null)
		{
			if (ScreenFade.gameObject.activeSelf == false)
				NGUITools.SetActive(ScreenFade.gameObject, true);
			
			// Uses a darker fade while the elevator panel is up (0.7 against 0.3 by default).
			if (FApp.HUD.GameScreen.ElevatorPanel != null && FApp.HUD.GameScreen.ElevatorPanel.On)
				ScreenFade.MaxAlpha = ElevatorFadeAlpha;
			else
				ScreenFade.MaxAlpha = NormalFadeAlpha;
			
			ScreenFade.FadeIn();
		}

        // FloorID is zero-based, so the floor is shown one-based: FloorID 2 shows "Game Paused on
        // Floor 3". It stays -1 with no hero, which leaves the text as just "Game Paused".
        int floor = -1;
        if (FApp.Hero != null)
            floor = FApp.Hero.FloorID + 1;
		
		if (Mode == Modes.Pause) {
			TurnOnPauseText();
			
			if (PauseText != null)
			{
				PauseText.text = "Game Paused";
                if (floor > -1) 
                {
                    PauseText.text += " on Floor " + floor;
                }
			}

			if (DeathText != null)
				NGUITools.SetActive(DeathText.gameObject, false);
			
			FApp.SoundManager.PlayMusic("PauseTheme");
			
			SyncStoreNotif();

            if (DeathStats != null)
                NGUITools.SetActive(DeathStats, false);

            if (NukeProgressText != null && NukeProgressObject != null && FApp.Hero != null)
            {
                // With a bomb charge ready, the progress line is hidden. Otherwise it shows stomps
                // as a percentage of the target, rounded up: 3 of 8 gives 37.5, shown as 38%.
                if (FApp.Hero.NukeCharges > 0)
                {
                    NGUITools.SetActive(NukeProgressObject, false);
                }
                else
                {
                    int percent = Mathf.CeilToInt((FApp.Hero.NumberNukeStomps * 100.0f) / FApp.Hero.NukeStompTarget);
                    NukeProgressText.text = "Bomb Power at " + percent + "%";
                }
            }
		}
        else if (Mode == Modes.Death)
        {
			if (PauseTextPanel != null)
				NGUITools.SetActive(PauseTextPanel.gameObject, false);
			if (DeathText != null) {
				DeathText.text = "Game Over";
			}

			if (StoreButton != null)
				NGUITools.SetActive(StoreButton, false);

			if (PlayAgainButton != null)
				NGUITools.SetActive(PlayAgainButton, false);
			
			SyncDeathStats();
			
			if (ExtraLifeBar != null && ExtraLifeBar.Off == true)
			{
                ExtraLifeBar.TurnOn();
            }

			// Arms the delayed ad that Update shows.
			mAdTimer = Time.realtimeSinceStartup;
			
			FApp.SoundManager.PlayMusic("DeathTheme");

            if (NukeProgressObject != null)
            {
                NGUITools.SetActive(NukeProgressObject, false);
            }
		}

		DisableDebug();
	}
	
	/// <summary>
	/// Shows the bar without animation. In Death mode the pause text and pause button are hidden
	/// here as well, and the extra-life bar is shown at once.
	/// </summary>
	public override void TurnOnImmediate()
	{
        base.TurnOnImmediate();
		
		if (Mode == Modes.Death)
		{
			if (PauseText != null)
				NGUITools.SetActive(PauseText.gameObject, false);

			if (PauseButton != null)
				NGUITools.SetActive(PauseButton.gameObject, false);
			
			if (ExtraLifeBar != null)
				ExtraLifeBar.TurnOnImmediate();
		}

		DisableDebug();
	}

	public override void TurnOff()
	{
		if (Mode == Modes.Pause)
            base.TurnOff("ButtonBarOutPause", "DialogFadeOutFinish", gameObject);
        else {
            base.TurnOff("ButtonBarOut", "DialogFadeOutFinish", gameObject);

			if (ExtraLifeBar != null && ExtraLifeBar.On == true)
			{
                ExtraLifeBar.TurnOff();
            }
        }

		if (PauseTextPanel != null && PauseTextPanel.On == true)
		{
            PauseTextPanel.TurnOff();
        }
		
		if (ScreenFade != null)
			ScreenFade.FadeOut();
		
		// Cancels a pending ad so it cannot appear after the bar has closed.
		mAdTimer = -1f;

		DisableDebug();
	}
	
	public void DialogFadeOutFinish()
	{
		// The fade object is deactivated only now, after its FadeOut had the length of the
		// out-animation to play.
		base.TurnOff();
		
		if (ScreenFade != null)
			NGUITools.SetActive(ScreenFade.gameObject, false);
	}

	public void DisableDebug()
	{
		if (DebugInfo != null)
			NGUITools.SetActive(DebugInfo.gameObject, false);

		if (DebugReportBug != null)
			NGUITools.SetActive(DebugReportBug, false);
	}

	public void EnableDebug()
	{
		if (DebugInfo != null)
			NGUITools.SetActive(DebugInfo.gameObject, true);

		if (DebugReportBug != null)
			NGUITools.SetActive(DebugReportBug, true);
	}
	
	public void TurnOnPauseText()
	{
        // Does nothing while the bar itself is off, so the text panel never shows without the bar.
        if (Off) {
            return;
        }

		if (PauseTextPanel != null)
		{ 
			PauseTextPanel.TurnOn();

			if (DeathText != null)
				NGUITools.SetActive(DeathText.gameObject, false);
		}
	}

	public void TurnOnDeathText()
	{
        if (Off) {
            return;
        }

		if (PauseTextPanel != null)
		{ 
			PauseTextPanel.TurnOn();

			if (PauseText != null)
				NGUITools.SetActive(PauseText.gameObject, false);

			if (PauseButton != null)
				NGUITools.SetActive(PauseButton.gameObject, false);
		}
	}

    public void FinishGame()
    {
        if (Mode == Modes.Death && FApp.World != null)
        {
            FApp.World.FinishGame(FWorld.GameOverReason.Death);
        }
    }

	protected void SyncStoreNotif()
	{
		if (StoreNotif == null || StoreNotifCount == null)
			return;
		
		// Counts upgrades the current hero can afford. Zero or fewer hides the badge, and counts
		// above 9 show as "9+".
		int count = FApp.UpgradeManager.GetNumberAffordableUpgrades(FApp.CurrentPlayerData.HeroDefinition.ID);
		if (count <= 0)
		{
			NGUITools.SetActive(StoreNotif, false);
		}
		else
		{
			NGUITools.SetActive(StoreNotif, true);
			if (count > 9)
				StoreNotifCount.text = "9+";
			else
				StoreNotifCount.text = count.ToString();
		}
	}

	protected void SyncDeathStats()
	{
		// Skips the stats when any label, the hero or the world is missing, which leaves the stats
		// object as it was.
		if (DeathStats == null || DeathStatFloor == null || DeathStatCoins == null || DeathStatDistance == null || DeathStatTime == null || FApp.Hero == null || FApp.World == null)
			return;

		NGUITools.SetActive(DeathStats, true);
		
		DeathStatFloor.text = "Flr " + string.Format("{0:0.00}", FApp.Hero.GetGranularFloor());
		int coins = FApp.Hero.Coins;
		// Large coin totals are cut to whole thousands: 123456 shows as "123k". Up to 99999 the
		// exact number is shown.
		if (coins > 99999)
		{
			DeathStatCoins.text = (coins / 1000) + "k";
		}
		else
		{
			DeathStatCoins.text = coins.ToString();
		}
		DeathStatDistance.text = Mathf.FloorToInt(FApp.Hero.HorizontalDistanceTravelled) + " m";
        DeathStatTime.text = FApp.World.GetGameTimeString();
	}
}
