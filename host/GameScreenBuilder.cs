/*
 * Assembles the in-game screen's object tree under the HUD root and wires each part into a field
 * of the screen, its button bar or its extra life panel, so those components reach their children
 * without searching. The screen and most panels start inactive. The pause and death bar holds the
 * death stats, nuke progress, store notice, quest summary and menu buttons, and it nests the extra
 * life bar. Buttons kept in no field can only be found by their names.
 */
using UnityEngine;
using B = Build;

// The HUD's in-game screen "GameScreen" (inactive): pause button, countdown, screen fade, the pause/death bar
// with its extra life bar, the elevator panel, the killed bar and the announcement.
public static class GameScreenBuilder
{
	public static FGameScreen Build(GameObject hudRoot)
	{
		FGameScreen gs = B.Add<FGameScreen>(hudRoot, "GameScreen", false);
		GameObject root = gs.gameObject;
		// The pause button sits on the screen root, outside the bar, yet the bar keeps a reference
		// to it.
		GameObject pause = Button(root, "ButtonPause", "||");
		gs.CountdownText = B.Add<UILabel>(root, "Countdown", false);

		FButtonBar bar = B.Add<FButtonBar>(root, "ButtonBar", false);
		GameObject b = bar.gameObject;
		gs.ButtonBar = bar;
		bar.PauseButton = pause;
		// The fade is also a child of the screen root, not of the bar, so hiding the bar does not
		// hide the fade.
		bar.ScreenFade = B.Add<FUIScreenFade>(root, "ScreenFade", false);
		bar.PauseTextPanel = B.Add<FPanel>(b, "PauseTextPanel");
		bar.PauseText = B.Label(bar.PauseTextPanel.gameObject, "PauseText");
		bar.DeathText = B.Label(b, "DeathText");
		bar.DeathStats = B.Obj("DeathStats", b);
		bar.DeathStatCoins = B.Label(bar.DeathStats, "DeathStatCoins");
		bar.DeathStatDistance = B.Label(bar.DeathStats, "DeathStatDistance");
		bar.DeathStatFloor = B.Label(bar.DeathStats, "DeathStatFloor");
		bar.DeathStatTime = B.Label(bar.DeathStats, "DeathStatTime");
		bar.NukeProgressObject = B.Obj("NukeProgressObject", b);
		bar.NukeProgressText = B.Label(bar.NukeProgressObject, "NukeProgressText");
		// The store notice starts hidden, so its count label shows only once the notice object is
		// turned on.
		bar.StoreNotif = B.Obj("StoreNotif", b, false);
		bar.StoreNotifCount = B.Label(bar.StoreNotif, "StoreNotifCount");
		gs.QuestSummaryBar = B.Add<FQuestSummaryBar>(b, "QuestSummaryBar");
		gs.QuestSummaryBar.Text = B.Label(gs.QuestSummaryBar.gameObject, "Text");
		Button(b, "ButtonMainMenu", "Main Menu");
		bar.PlayAgainButton = Button(b, "ButtonPlayAgain", "Play Again");
		bar.StoreButton = Button(b, "ButtonStore", "Store");
		Button(b, "ButtonQuests", "Quests");
		Button(b, "ButtonOptions", "Options");
		Button(b, "ButtonStats", "Stats");

		FExtraLifePanel life = B.Add<FExtraLifePanel>(b, "ExtraLifeBar", false);
		GameObject l = life.gameObject;
		bar.ExtraLifeBar = life;
		life.Text = B.Label(l, "Text", "Use an Extra Life Zap to keep playing!\n(Only once per game.)");
		life.ContinueButton = Button(l, "ButtonContinue", "Continue");
		life.PlayAgainButton = Button(l, "ButtonPlayAgain", "Play Again");
		life.StoreButton = Button(l, "ButtonStore", "Store");
		Button(l, "BragToTwitterButton", "Tweet");
		Button(l, "BragToFacebookButton", "Share");
		life.StoreNotif = B.Obj("StoreNotif", l);
		life.StoreNotifText = B.Label(life.StoreNotif, "StoreNotifText");
		life.PlayAgainNotif = B.Sprite(l, "PlayAgainNotif");

		// its transition in ends by showing the Continue button (the clip's animation event)
		life.TransitionInClip = new AnimationClip();
		life.TransitionInClip.length = 0.5f;
		AnimationEvent showContinue = new AnimationEvent();
		showContinue.functionName = "TurnOnContinueButton";
		// The event time equals the clip length of 0.5 seconds, so the Continue button comes on at
		// the clip's last moment rather than while the transition is still running.
		showContinue.time = 0.5f;
		life.TransitionInClip.AddEvent(showContinue);
		// The clip is registered under the name ExtraLifeIn, which is the name this Animation
		// component plays it by.
		l.AddComponent<Animation>().AddClip(life.TransitionInClip, "ExtraLifeIn");

		gs.ElevatorPanel = B.Add<FElevatorPanel>(root, "ElevatorPanel", false);
		gs.ElevatorPanel.StoreNotifCount = B.Label(gs.ElevatorPanel.gameObject, "StoreNotifCount");
		gs.ElevatorPanel.NewCards = B.Label(gs.ElevatorPanel.gameObject, "NewCards");
		gs.KilledBar = B.Add<FKilledBar>(root, "KilledBar", false);
		B.Add<FAnnouncement>(root, "Announcement", false);
		return gs;
	}

	// A button named after the method it calls, with its caption.
	static GameObject Button(GameObject parent, string name, string caption)
	{
		GameObject go = B.Obj(name, parent);
		// The caption sits on a child named Label; the button object itself gets no component
		// here.
		B.Label(go, "Label", caption);
		return go;
	}
}
