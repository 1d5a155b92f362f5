/*
 * Drives the game-over panel: continuing with an extra life, buying one, playing again, the store,
 * and bragging posts. TurnOn looks up the ExtraLifePOP pack, hides the continue button and syncs
 * the badges. The purchase prompts get this panel's callback methods as strings along with
 * gameObject. When a resurrection fails, FinishGame ends the game with the Death reason.
 */
using UnityEngine;

public class FExtraLifePanel : FPanel {

	//------------------------------
	// UI-ELEMENTS
	//------------------------------
	public UILabel Text;
	public float GameOverTime = 5.0f;
	public string TimeSoundSet;

	public GameObject PlayAgainButton;
	public GameObject StoreButton;
	public GameObject ContinueButton;

	public GameObject StoreNotif;
	public UILabel StoreNotifText;

	public UILabel LifeZapText;

	public UISprite PlayAgainNotif;
	

	//------------------------------
	// PRIVATE MEMBERS
	//------------------------------
	protected FIAPPack mExtraLifePOP;

	
	//------------------------------
	// PUBLIC METHODS
	//------------------------------
	
	public void ButtonPlayAgain() {
		// Forwards the tap only when the game screen's button bar exists and is on.
		if(FApp.HUD.GameScreen.ButtonBar != null && FApp.HUD.GameScreen.ButtonBar.On) {
			FApp.HUD.GameScreen.ButtonBar.ButtonPlayAgain();
		}
	}

	
	public void ButtonStore() {
		if(FApp.HUD.GameScreen.ButtonBar != null && FApp.HUD.GameScreen.ButtonBar.On) {
			FApp.HUD.GameScreen.ButtonBar.ButtonStore();
		}
	}
	
	public void ButtonContinue() {
		// With no lives left, a missing pack ends the game. A pack buyable without an in-app
		// purchase opens the purchase prompt, and otherwise the player is offered the token store.
		if(FApp.CurrentPlayerData.ExtraLives <= 0) {
            if(mExtraLifePOP == null) {
                // if we don't have an extra life POP, go directly to finish the game
                FinishGame();
            } else if(mExtraLifePOP.CanBuyWithoutIAP()) {
				// The callback strings match this class's method names, so renaming a callback
				// method means changing these strings too.
				FApp.HUD.TurnOnPOPPanel("Extra Life Zaps revive Frank and allow you to keep playing your current game (only once per game, though).\nBut, you don't have any.", mExtraLifePOP, gameObject, "CallbackPOPExtraLifeBuy", "CallbackPOPExtraLifeStore", "CallbackPOPExtraLifeCancel");
			} else {
				FApp.HUD.TurnOnYesNoPanel( "You need an Extra Life Zap", "You don't have enough Monster Tokens to purchase an Extra Life Zap.  You can earn Tokens by playing or buy some in the Store.  Would you like to go to the Store to buy some Monster Tokens?", FApp.HUD.GameScreen.gameObject, "ButtonResourceStore", gameObject, "CallbackPOPExtraLifeCancel" );
			}
		} else {
			// With a life in hand the panel turns off whether or not the resurrection worked.
			if(ResurrectHero() == false) {
				FinishGame();
			}
			TurnOff();
		}
	}
	
	public void BragToTwitterButton() {
        Debug.Log("BragToTwitter");
        // F2 gives two decimals, so a floor of 12.345 reads "12.35".
        string tweetText = string.Format("I just reached Floor {0} in Monster Crew! Can you beat that? http://bit.ly/15nUwTP", FApp.Hero.GetGranularFloor().ToString("F2"));
        FTwitter.ShowTweetDialog(tweetText);
	}
	
	public void BragToFacebookButton() {
        string postMessage = string.Format("I just reached Floor {0} in Monster Crew! Can you beat that?", FApp.Hero.GetGranularFloor().ToString("F2"));
        // Non-null empty callbacks make ShowPostDialog ignore repeat taps while an earlier post is
        // still pending.
        FFacebook.ShowPostDialog("http://bit.ly/11a4jZV", postMessage, "Monster Crew", "A free endless platformer with a strategic twist!", "http://media.example/uploads/2013/04/FB-PostIcon200x200.png", ()=>{}, ()=>{});
    }

	
	public void CallbackPOPExtraLifeBuy() {
		// When tokens are short, the panel stays on and the store offer is shown instead.
		if(FApp.IAPManager.BuyPack(mExtraLifePOP.Name) == false) {
			FApp.HUD.TurnOnYesNoPanel( "Not Enough Monster Tokens", "You don't have enough Monster Tokens to purchase an Extra Life Zap.  You can earn Tokens by playing or buy some in the Store.  Would you like to go to the Store to buy some Monster Tokens?", FApp.HUD.GameScreen.gameObject, "ButtonResourceStore", gameObject, "CallbackPOPExtraLifeCancel" );
			FApp.SoundManager.PlaySoundSet("ButtonPress");
			
			return;
		}
		
		FApp.TrackEvent("BuyExtraLife");
		
		FApp.SoundManager.PlaySoundSet("BuySuccess");
		if(ResurrectHero() == false) {
			FinishGame();
		}
		
		TurnOff();
	}
	/// <summary>
	/// Cancel deliberately does nothing and leaves the panel on screen.
	/// </summary>
	public void CallbackPOPExtraLifeCancel() {}
	
	
	public void CallbackPOPExtraLifeStore() {
		FApp.HUD.TurnOnBonusCardScreen();
	}
	
	
	public override void TurnOn() {
		base.TurnOn();
		
		// Looked up on each TurnOn; a null pack makes ButtonContinue end the game directly.
		mExtraLifePOP = FApp.IAPManager.GetPack("ExtraLifePOP");
		
		// Hidden on every TurnOn; only TurnOnContinueButton shows it again.
		TurnOffContinueButton();
		
		SyncStoreNotif();
		SyncPlayAgainNotif();
	}


	public override void TurnOff() {
		base.TurnOff();
	}
	
	
	
	//------------------------------
	// PROTECTED METHODS
	//------------------------------
	protected bool ResurrectHero() {
		// With no world there is nothing to resurrect, yet the method still returns true and shows
		// the countdown.
		if(FApp.World != null) {
			if(FApp.World.ResurrectHero() == false) {
				return(false);
			}
		}
		
		// The countdown is shown after a 0.6 s delay, but only when no quest-complete screen is
		// visible.
		if((FApp.HUD.QuestCompleteScreen == null) || (FApp.HUD.QuestCompleteScreen.Off)) {
			FApp.HUD.GameScreen.ShowCountdownDelayed(0.6f);
		}
		
		return(true);
	}
	
	protected void FinishGame() {
		if(FApp.World != null) {
			FApp.World.FinishGame(FWorld.GameOverReason.Death);
		}
		
		// Hidden so the game cannot be continued after it has finished.
		TurnOffContinueButton();
	}
	
	
	
	public void TurnOnPlayAgainButton() {
		if(PlayAgainButton != null) {
			NGUITools.SetActive(PlayAgainButton,true);
		}
	}
	
	public void TurnOffPlayAgainButton() {
		if(PlayAgainButton != null) {
			NGUITools.SetActive(PlayAgainButton,false);
		}
	}
	
	
	
	public void TurnOnStoreButton() {
		if(StoreButton != null) {
			NGUITools.SetActive(StoreButton,true);
		}
	}
	
	public void TurnOffStoreButton() {
		if(StoreButton != null) {
			NGUITools.SetActive(StoreButton,false);
		}
	}

	
	
	public void TurnOnContinueButton() {
		if(ContinueButton != null) {
			NGUITools.SetActive(ContinueButton,true);
		}
	}
	
	public void TurnOffContinueButton() {
		if(ContinueButton != null) {
			NGUITools.SetActive(ContinueButton,false);
		}
	}
	

	
	/// <summary>
	/// Shows the number of affordable upgrades for the current hero. For example, 0 hides the
	/// badge, 3 shows "3" and 12 shows "9+".
	/// </summary>
	protected void SyncStoreNotif() {
		if(StoreNotif == null || StoreNotifText == null) {
			return;
		}
		
		int count = FApp.UpgradeManager.GetNumberAffordableUpgrades(FApp.CurrentPlayerData.HeroDefinition.ID);
		if(count <= 0) {
			NGUITools.SetActive(StoreNotif, false);
		} else {
			NGUITools.SetActive(StoreNotif, true);
			if(count > 9) {
				StoreNotifText.text = "9+";
			} else {
				StoreNotifText.text = count.ToString();
			}
		}
	}
	
	
	/// <summary>
	/// Shows the player's current extra-life count.
	/// </summary>
	protected void SyncLifeZapNotif() {
		if(LifeZapText == null) {
			return;
		}
		
		LifeZapText.text = FApp.CurrentPlayerData.ExtraLives.ToString();
	}



	protected void SyncPlayAgainNotif() {
		if(PlayAgainNotif == null) {
			return;
		}
		
		// Alpha 0 hides the icon without deactivating it when there is no reward boost or it is
		// reward-only.
		if((FApp.World == null) || (FApp.World.RewardBoost == null) || (FApp.World.RewardBoost.RewardOnly)) {
			PlayAgainNotif.alpha = 0.0f;
		} else {
			PlayAgainNotif.alpha = 1.0f;
			PlayAgainNotif.spriteName = FApp.World.RewardBoost.Icon;
		}
	}
}
