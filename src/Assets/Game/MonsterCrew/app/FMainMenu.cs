/*
 * Drives the main menu screen. TurnOn refreshes the quest label, background images, news and store
 * badges and the Facebook label, then stamps mAdTimer. Update polls each frame and acts on this
 * shared state: it opens the news panel once no OK panel is showing, asks for confirmation when
 * Escape is pressed, and shows an ad once the delay after TurnOn has passed. Button handlers are
 * called by name from UI and dialog callbacks, for example "ButtonExit" and "ButtonClearData".
 */
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
public class FMainMenu : FScreen
{
	/// <summary>
	/// The same delay is passed to PlayMusic in TurnOn and is the wait before PossiblyShowAd in
	/// Update.
	/// </summary>
	public const float cSecondsBeforeShowingAd = 0.25f;

	public UILabel CurrentQuest;
	public FStoryImagePanel Background;
	public FStoryImagePanel FrankFanClub;
	public FStoryImagePanel Logo;

	public UILabel FacebookButtonLabel;

	public GameObject StoreNotif;
	public UILabel StoreNotifCount;

	public GameObject NewsNotif;
	public UILabel NewsNotifCount;

	public GameObject LeaderboardButton;

	private void Start ()
	{
	}

	/// <summary>
	/// Set from FNewsManager.NewPopup in SyncNewsCount and cleared in Update when the news panel is
	/// opened.
	/// </summary>
	protected bool mNewsPopup = false;
	/// <summary>
	/// Holds the realtime when TurnOn ran. A value of -1 means no ad is pending.
	/// </summary>
	protected float mAdTimer = -1f;

	public override void Update ()
	{
		base.Update ();

		// The flag is cleared before the panel opens, so the panel opens once. Waiting for the OK
		// panel to close keeps news from stacking over a notice such as the stale-data warning.
		if (this.mNewsPopup && FApp.HUD != null && FApp.HUD.OkPanel != null && !FApp.HUD.OkPanel.Open) {
			this.mNewsPopup = false;
			ButtonNews ();
		}
		else if(Input.GetKeyDown(KeyCode.Escape) && FApp.HUD != null && FApp.HUD.OkPanel != null && !FApp.HUD.OkPanel.Open) {
			FApp.HUD.TurnOnYesNoPanel("Aww, You're Gonna Leave?", "We hope you had fun playing Monster Crew!\n\n\nDo you really want to Exit?", this.gameObject, "ButtonExit", null);
			// Returning here skips the ad check for the frame in which the exit dialog opens.
			return;
		}

		if (this.mAdTimer > 0f) {
			// realtimeSinceStartup ignores timeScale. For example, TurnOn at 10.0 and a frame at
			// 10.3 give an elapsed time of 0.3, which is over 0.25, so the ad check runs.
			float elapsed = Time.realtimeSinceStartup - this.mAdTimer;
			if (elapsed > FMainMenu.cSecondsBeforeShowingAd) {
				FAdManager.PossiblyShowAd();

				// Resetting makes the ad check run at most once per TurnOn.
				this.mAdTimer = -1f;
			}
		}
	}

	public void ButtonPlay ()
	{
		FApp.HUD.LoadLevel ("testgenerate2");
		FApp.StatManager.Event (null, FStat.StatAction.GameStart);
	}

	public void ButtonBonus ()
	{
		FApp.HUD.AddScreen(FApp.HUD.BonusCardScreen, false, true);		
	}

	public void ButtonOptions ()
	{
		FApp.HUD.AddScreen(FApp.HUD.OptionScreen, false, true);
	}

	public void ButtonQuests ()
	{
		FApp.HUD.AddScreen(FApp.HUD.QuestScreen, false, true);
	}

	public void ButtonStats ()
	{
		FApp.HUD.TurnOnStatsScreen ();
	}

	public void ButtonNews ()
	{
		FApp.HUD.TurnOnNewsPanel (this.gameObject, "SyncNewsCount");
	}

	public void ButtonExit ()
	{
		// Calls a static Java method through JNI to send the app to the background. Dispose
		// releases the Java class reference.
		AndroidJavaClass jo = new AndroidJavaClass("com.dordelin.monstercrew.MonsterCrewApplication");			
		jo.CallStatic("GoToBackground");
		jo.Dispose();
	}

	public void ButtonClearData ()
	{
		// Reloading after the clear gives empty but valid player data. TurnOn then runs with
		// NeedClearData already false, so a quest is picked.
		FApp.CurrentPlayerData.ClearAll ();
		FApp.CurrentPlayerData.Load ();
		this.TurnOn ();
	}

	public void ButtonMoreGames ()
	{
		FAdManager.ShowMoreGames ();
	}

	public void ButtonLeaderboards ()
	{
		FApp.HUD.TurnOnScoreScreen ();
	}

	public void ButtonFacebook ()
	{
		if (FFacebook.IsLoggedIn()) {
			FFacebook.Logout();
		}
		else {
			FFacebook.Login(false);
		}

		this.UpdateFacebookButton();
	}

	public void UpdateFacebookButton ()
	{
		if (FFacebook.IsLoggedIn ()) {
			this.FacebookButtonLabel.text = "Logout";
		}
		else {
			this.FacebookButtonLabel.text = "Connect!";
		}
	}

	protected void FillCurrentQuest ()
	{
		if (this.CurrentQuest != null) {
			if (FApp.QuestManager.CurrentQuest != null) {
				// ensure max 2 lines
				string balancedWrap = FUtil.BalancedWordWrap(FApp.QuestManager.CurrentQuest.ChapterName + ": " + FApp.QuestManager.CurrentQuest.VisibleName, 2);
				this.CurrentQuest.text = balancedWrap;
			}
			else {
				this.CurrentQuest.text = "Tap for Mystery Info";
			}
		}
	}

	public override void TurnOn ()
	{
		base.TurnOn ();

		if (FApp.NeedClearData) {
			// The OK button calls ButtonClearData, and quest picking is skipped on this pass.
			// Resetting the flag lets the later TurnOn pick a quest.
			FApp.HUD.TurnOnOkPanel("Data is out of date!", "Your saved player data is old.  You must clear out that data in order to keep playing.  You will lose any progress, quests, coins, & bonuses.  Enjoy!", this.gameObject, "ButtonClearData");
			FApp.NeedClearData = false;
		}
		else {
			FApp.QuestManager.PickCurrentQuest ();
		}

		// Images load only on the first TurnOn, so returning to the menu keeps the same pictures.
		if (this.Background != null && !this.Background.ImageLoaded) {
			this.Background.LoadRandomImage();
		}

		if (this.FrankFanClub != null) {
			if (FApp.CurrentPlayerData.FrankFanClub) {
				NGUITools.SetActive(this.FrankFanClub.gameObject, true);
				if (!this.FrankFanClub.ImageLoaded) {
					this.FrankFanClub.LoadRandomImage ();
				}
			}
			else {
				NGUITools.SetActive(this.FrankFanClub.gameObject, false);
			}
		}
		if (this.Logo != null && !this.Logo.ImageLoaded) {
			this.Logo.LoadRandomImage();
		}

		this.FillCurrentQuest ();

		FNewsManager.RequestNewsUpdate ();
		// The badge shows the count known now. SyncNewsCount is also the news panel's callback.
		this.SyncNewsCount ();

		FApp.SoundManager.PlayMusic ("MainMenuTheme", 1f, FMainMenu.cSecondsBeforeShowingAd);

		FApp.TrackScreenView ("MainMenu");

		this.mAdTimer = Time.realtimeSinceStartup;

		this.SyncNotif ();

		FApp.LogMemCounts ();

		this.UpdateFacebookButton ();
	}


	public override void TurnOff ()
	{
		if (this.gameObject.activeInHierarchy) {
			// The events are logged only when the menu was actually active.
			FTestFlight.PassCheckpoint ("TurnOffMainMenu");
			FFlurry.LogEvent("TurnOffMainMenu");
		}

		this.mAdTimer = -1;

		base.TurnOff ();
	}

	public void SyncNewsCount ()
	{
		if (this.NewsNotif == null || this.NewsNotifCount == null) {
			return;
		}

		int unreadCount = FNewsManager.NewCount;

		if (unreadCount <= 0) {
			NGUITools.SetActive (this.NewsNotif, false);
			return;
		}

		NGUITools.SetActive (this.NewsNotif, true);

		// The badge is capped: 12 shows "9+", 7 shows "7".
		if (unreadCount > 9) {
			this.NewsNotifCount.text = "9+";
		}
		else {
			this.NewsNotifCount.text = unreadCount.ToString ();
		}

		// This is reached only with unread news, so a zero count leaves any earlier popup flag
		// unchanged.
		this.mNewsPopup = FNewsManager.NewPopup;
	}

	protected void SyncNotif ()
	{
		if (this.StoreNotif == null || this.StoreNotifCount == null) {
			return;
		}

		// Counts only upgrades the current hero can afford. The same 9+ cap then applies.
		int affordableCount = FApp.UpgradeManager.GetNumberAffordableUpgrades(FApp.CurrentPlayerData.HeroDefinition.ID);

		if (affordableCount <= 0) {
			NGUITools.SetActive (this.StoreNotif, false);
			return;
		}

		NGUITools.SetActive (this.StoreNotif, true);

		if (affordableCount > 9) {
			this.StoreNotifCount.text = "9+";
		}
		else {
			this.StoreNotifCount.text = affordableCount.ToString ();
		}
	}
}
