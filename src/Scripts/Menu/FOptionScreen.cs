/*
 * Runs the options screen: it keeps the volume sliders, the Twitter logout button and a debug
 * resolution label in step with the sound manager and player data, and turns button presses into
 * HUD panels and player-data changes. Effect volume is committed only when its slider is released,
 * while music volume is committed on each change. Destructive actions go through a yes/no panel
 * that calls back a confirm method on this object by name. TurnOn refreshes every control through
 * SyncAll, and TurnOff saves the player data before handing off to the base screen.
 */
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
public class FOptionScreen : FScreen
{
	/// <summary>
	/// Effect volume is written back only on release, through the press listener added in Start,
	/// rather than on every drag step.
	/// </summary>
	public UISlider EffectVolume;
	public UISlider MusicVolume;
	
	public UILabel ResolutionMode;
	public GameObject DebugStuff;
	
	public GameObject TwitterLogoutButton;
	
	
	
	// Use this for initialization
	void Start()
	{
        // Release is caught through the press event, whose pressed flag is false when the finger
        // or button comes up.
        if (EffectVolume != null)
        {
            UIEventListener.Get(EffectVolume.gameObject).onPress += OnEffectVolumeRelease;
        }

		SyncVolumes();
	}
	
	// Update is called once per frame
	public override void Update()
	{
		base.Update();
		
		// Escape only closes the screen when it is the top one and no popup is open, so it never
		// closes a screen hidden behind something else.
		if ((Input.GetKeyDown(KeyCode.Escape)) && (this == FApp.HUD.TopScreen) && (!FApp.HUD.PopupsOpen()))
		{
			ButtonBack();
		}
	}
	

	
	public void ButtonBack()
	{
		FApp.HUD.RemoveScreen(this, true);
	}

    public void ButtonForceLoad()
    {
    }

	public void ButtonToggleTutorial()
	{
		Debug.Log("Tutorial being set to " + !FApp.CurrentPlayerData.FirstGameTutorial);
        FApp.CurrentPlayerData.ResetTutorial(!FApp.CurrentPlayerData.FirstGameTutorial);
	}
	public void ButtonResetTutorial()
	{
		string text = "You are about to turn the Tutorial back on.  This can be useful if you want to refresh yourself on how to play the game or you're showing it to a friend.\n\nDo you want to reset the Tutorial?";
		
		// The confirm handler is passed as a method-name string with this object as receiver, so
		// renaming ButtonResetTutorialYes stops the confirmation from reaching it.
		FApp.HUD.TurnOnYesNoPanel("Turn Tutorial back on?", text, gameObject, "ButtonResetTutorialYes", null, string.Empty);
	}
	
	public void ButtonResetTutorialYes()
	{
		Debug.Log("Tutorial being RESET.");
        FApp.CurrentPlayerData.ResetTutorial(true);
	}
	
	public void ButtonClearDataNoConfirm()
	{
		Debug.Log("Game Data being ALL CLEARED.");
		FApp.CurrentPlayerData.ClearAll();
        // Data is reloaded right after clearing and the controls resynced, so the sliders and
        // buttons show the reset values at once.
        FApp.CurrentPlayerData.Load();
		SyncAll();
	}
	
	public void ButtonClearData()
	{
		string text = "WARNING!  You are about to clear all of your game data.  Only unspent Coins, Tokens, or Consumables in your Bank will remain.  Any other purchases or unlocked game data will be lost!  You have been duly warned.\n\nClear All Data?";
		
		// As with the tutorial reset, the string must match ButtonClearDataYes exactly.
		FApp.HUD.TurnOnYesNoPanel("DELETE ALL GAME DATA?", text, gameObject, "ButtonClearDataYes", null, string.Empty);
	}
	
	public void ButtonClearDataYes()
	{
		Debug.Log("Game Data being CLEARED, except for purchases.");
		FApp.CurrentPlayerData.ClearAllExceptPurchases();
        FApp.CurrentPlayerData.Load();
		SyncAll();
	}
	
	public void ButtonToggleFPS()
	{
	}
	
	public void ButtonToggleFPSGraph()
	{
	}

	public void ButtonUserConfig()
	{
        FDebugFileEditor.Show(FApp.UserConfigFilename, "FAppConfigSaved", null);

	}

    public void ButtonCredits()
    {
        FApp.HUD.TurnOnCreditsPanel(null, string.Empty);
    }

    public void ButtonAbout()
    {
        FApp.HUD.TurnOnAboutPanel(null, string.Empty);
    }

    public void ButtonTwitter()
    {
        FTwitter.Logout();
        SyncTwitterButton();
    }

    public void ButtonRestorePurchases()
    {
        FApp.HUD.TurnOnRestorePurchasesPanel();
    
		FStorekit.RestorePurchases();
    }
	
	
	public override void TurnOn()
	{
		base.TurnOn();
		
		SyncAll();
		// The debug controls are hidden on every opening, whatever state they were left in.
		NGUITools.SetActive(DebugStuff, false);

        FApp.TrackScreenView("OptionsScreen");
	}
	
	public override void TurnOff()
	{
		// Analytics events are sent only if the screen is actually showing, but the player data is
		// saved either way.
		if (gameObject.activeInHierarchy)
		{
			FTestFlight.PassCheckpoint("TurnOffOptionScreen");
			FFlurry.LogEvent("TurnOffOptionScreen");
		}
		FApp.CurrentPlayerData.Save();
		
		NGUITools.SetActive(DebugStuff, false);
		
		base.TurnOff();
	}

	
	protected void SyncAll()
	{
		if (ResolutionMode != null)
		{
			// Debug text showing the current resolution mode, written only when the label is
			// assigned.
			ResolutionMode.text = "DBG: Res=" + FApp.ResolutionMode.ToString();
		}
		
		SyncVolumes();
		
		SyncTwitterButton();
	}
	
	public void SyncTwitterButton()
	{
		if (FTwitter.IsLoggedIn())
		{
			NGUITools.SetActive(TwitterLogoutButton, true);
		}
		else
		{
			NGUITools.SetActive(TwitterLogoutButton, false);
		}
	}
	
	
	/// <summary>
	/// Does nothing until a sound manager exists, leaving the sliders at their current values.
	/// </summary>
	protected void SyncVolumes()
	{
        if (FApp.SoundManager == null)
		{
			return;
		}
		if (EffectVolume != null)
		{
			EffectVolume.sliderValue = FApp.SoundManager.EffectVolume;
		}
		if (MusicVolume != null)
		{
            MusicVolume.sliderValue = FApp.SoundManager.MusicVolume;
		}
	}
	
	public void OnEffectVolumeRelease(GameObject go, bool pressed)
	{
        if (EffectVolume != null && !pressed)
		{
            if (FApp.SoundManager != null)
            {
                // The sound is played after the new volume is set, so it is heard at the chosen
                // level.
                FApp.SoundManager.EffectVolume = EffectVolume.sliderValue;

                FApp.SoundManager.PlaySoundSet("ButtonPress");

                FApp.CurrentPlayerData.EffectVolume = EffectVolume.sliderValue;
            }            
		}
	}
	
	public void OnMusicVolumeChange()
	{
        // Changes are ignored unless this screen is in the HUD stack, so slider events while it is
        // not in use do not write to the sound manager or player data.
        if (MusicVolume != null && FApp.SoundManager != null && FApp.HUD.IsScreenInStack(this))
		{
            FApp.SoundManager.MusicVolume = MusicVolume.sliderValue;

            FApp.CurrentPlayerData.MusicVolume = MusicVolume.sliderValue;
		}
	}
}
