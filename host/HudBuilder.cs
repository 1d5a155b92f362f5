/*
 * Builds the persistent HUD tree: a root object with an FHUD component, and under it every screen
 * and popup, each created inactive and assigned to the matching FHUD field. Each screen's parts
 * are wired into its component's fields, while buttons that no field keeps are made only by name
 * and caption. The Ok, wait and bonus card popups share one layout: their own screen fade, plus a
 * Dialog panel carrying in and out clips that holds their text and buttons. The in-game screen and
 * the news panel come from their own builders, and the stat grid's entry is registered as a prefab
 * and loaded back by path.
 */
using UnityEngine;
using B = Build;

// The persistent HUD as the MainMenu scene holds it: each screen and popup an inactive child named as its FHUD member.
public static class HudBuilder
{
	public static FHUD Build()
	{
		GameObject root = B.Obj("HUD");
		FHUD hud = root.AddComponent<FHUD>();

		FMainMenu mm = B.Add<FMainMenu>(root, "MainMenu", false);
		GameObject g = mm.gameObject;
		mm.Background = StoryImage(g, "Background", "MainMenu/Background", "Background01");
		mm.FrankFanClub = StoryImage(g, "FrankFanClub", "MainMenu/FrankFanClub", "FrankFanClub01");
		mm.Logo = StoryImage(g, "Logo", "MainMenu/Logo", "Logo01");
		mm.CurrentQuest = B.Label(g, "CurrentQuest");
		// Only the button's label is kept in a field; the button object is reached by its name.
		mm.FacebookButtonLabel = B.Label(B.Obj("ButtonFacebook", g), "Label");
		mm.StoreNotif = B.Obj("StoreNotif", g);
		mm.StoreNotifCount = B.Label(mm.StoreNotif, "Count");
		mm.NewsNotif = B.Obj("NewsNotif", g);
		mm.NewsNotifCount = B.Label(mm.NewsNotif, "Count");
		mm.LeaderboardButton = Button(g, "ButtonLeaderboards");
		// These buttons are kept in no field, so each can only be found by its name.
		Buttons(g, "ButtonPlay", "ButtonBonus", "ButtonOptions", "ButtonQuests", "ButtonStats", "ButtonNews", "ButtonMoreGames");
		hud.MainMenu = mm;

		FOptionScreen os = B.Add<FOptionScreen>(root, "OptionScreen", false);
		g = os.gameObject;
		os.EffectVolume = B.Add<UISlider>(g, "EffectVolume");
		os.MusicVolume = B.Add<UISlider>(g, "MusicVolume");
		// Only the music slider is given a receiver and a handler name here; the effect slider
		// gets neither.
		os.MusicVolume.eventReceiver = g;
		os.MusicVolume.functionName = "OnMusicVolumeChange";
		os.ResolutionMode = B.Label(g, "ResolutionMode");
		os.DebugStuff = B.Obj("DebugStuff", g, false);
		os.TwitterLogoutButton = Button(g, "ButtonTwitter");
		Buttons(g, "ButtonToggleTutorial", "ButtonResetTutorial", "ButtonClearData", "ButtonUserConfig", "ButtonCredits", "ButtonAbout", "ButtonRestorePurchases", "ButtonBack");
		hud.OptionScreen = os;

		hud.BonusCardScreen = BonusCardScreen(root);

		FStatScreen ss = B.Add<FStatScreen>(root, "StatScreen", false);
		g = ss.gameObject;
		ss.StatPanel = B.Add<UIDraggablePanel>(g, "StatPanel");
		ss.StatGrid = B.Add<UIGrid>(ss.StatPanel.gameObject, "StatGrid");
		ss.ClipWidthAt1024 = 900f;
		// The entry factory is registered under the same path that the next line loads.
		Player.RegisterPrefab("HUD/StatGridItem", StatGridItem);
		ss.StatGridItem = (GameObject)Resources.Load("HUD/StatGridItem");
		ss.AchievementButton = Button(g, "ButtonAchievements");
		ss.LeaderboardButton = Button(g, "ButtonLeaderboards");
		// Fills both arrays in name order, so index 0 is the stats tab and index 1 the scores tab.
		Tabs(g, out ss.ButtonTabBorders, out ss.ButtonTabBackgrounds, "ButtonTabStats", "ButtonTabScores");
		Buttons(g, "ButtonBack");
		hud.StatScreen = ss;

		FQuestScreen qs = B.Add<FQuestScreen>(root, "QuestScreen", false);
		g = qs.gameObject;
		qs.ChapterName = B.Label(g, "ChapterName");
		qs.QuestName = B.Label(g, "QuestName");
		qs.StoryPanel = B.Add<FStoryPanel>(g, "StoryPanel", false);
		// The image panel is a child of the story panel, and its UITexture child is named Image,
		// like the story images' children, but its directory and image names are left unset.
		qs.StoryPanel.ImagePanel = B.Add<FStoryImagePanel>(qs.StoryPanel.gameObject, "ImagePanel");
		B.Add<UITexture>(qs.StoryPanel.ImagePanel.gameObject, "Image");
		Buttons(g, "ButtonBack", "ButtonStory");
		hud.QuestScreen = qs;

		// A bare panel with no children.
		hud.QuestCompleteScreen = B.Add<FPanel>(root, "QuestCompleteScreen", false);
		hud.LoadScreen = B.Add<FScreen>(root, "LoadScreen", false);
		FGetTipText tip = B.Add<FGetTipText>(hud.LoadScreen.gameObject, "Tip");
		// The tip label goes on the tip's own object, not on a child.
		tip.Label = tip.gameObject.AddComponent<UILabel>();
		hud.GameScreen = GameScreenBuilder.Build(root);

		// The three Ok-style popups share one layout and differ only in name and starting text.
		hud.OkPanel = OkPanel(root, "OkPanel", "");
		hud.CreditsPanel = OkPanel(root, "CreditsPanel", "Monster Crew\n\nThanks for playing!");
		hud.AboutPanel = OkPanel(root, "AboutPanel", "");

		FPOPPanel pop = B.Add<FPOPPanel>(root, "POPPanel", false);
		g = pop.gameObject;
		pop.Text = B.Label(g, "Text");
		pop.BuyText = B.Label(g, "BuyText");
		pop.CurrencyCost = B.Label(g, "CurrencyCost");
		pop.CurrencyIcon = B.Sprite(g, "CurrencyIcon");
		pop.Icon = B.Sprite(g, "Icon");
		// Unlike the popups made by OkPanel and WaitPanel, this one has no screen fade and no
		// Dialog panel.
		Buttons(g, "ButtonBuy", "ButtonStore", "ButtonCancel");
		hud.POPPanel = pop;

		hud.WaitPanel = WaitPanel(root, "WaitPanel");
		hud.RestorePurchasesPanel = WaitPanel(root, "RestorePurchasesPanel");
		hud.NewsPanel = NewsBuilder.Build(root);

		hud.DebugFileEditor = B.Add<FDebugFileEditor>(root, "DebugFileEditor", false);
		hud.DebugFileEditor.Text = B.Label(hud.DebugFileEditor.gameObject, "Text");
		Buttons(hud.DebugFileEditor.gameObject, "ButtonSave", "ButtonCancel");
		return hud;
	}

	static FBonusCardScreen BonusCardScreen(GameObject root)
	{
		FBonusCardScreen bs = B.Add<FBonusCardScreen>(root, "BonusCardScreen", false);
		GameObject g = bs.gameObject;
		bs.BonusPanel = B.Add<UIDraggablePanel>(g, "BonusPanel");
		bs.BonusGrid = B.Add<UIGrid>(bs.BonusPanel.gameObject, "BonusGrid");
		// Twelve cards, Card00 to Card11: the D2 format pads a single digit, so i = 3 gives
		// Card03.
		for (int i = 0; i < 12; i++)
		{
			GridItem(bs.BonusGrid.gameObject, "Card" + i.ToString("D2"));
		}
		bs.Coins = B.Label(g, "Coins");
		// The pinball text component is added to the label's own object.
		bs.Coins.gameObject.AddComponent<FPinballText>();
		bs.Tokens = B.Label(g, "Tokens");
		bs.Tokens.gameObject.AddComponent<FPinballText>();
		bs.HeroPortrait = B.Sprite(g, "HeroPortrait");
		bs.HeroName = B.Label(g, "HeroName");
		bs.CardCount = B.Label(g, "CardCount");
		// Three tabs, so indexes 0, 1 and 2 are the card, resource and item tabs.
		Tabs(g, out bs.ButtonTabBorders, out bs.ButtonTabBackgrounds, "ButtonTabCard", "ButtonTabResource", "ButtonTabItem");
		bs.CardBuyParticles = B.Add<ParticleSystem>(g, "CardBuyParticles", false);
		Buttons(g, "ButtonBack", "ButtonOptions", "ButtonQuests", "ButtonStats", "ButtonHeroPrev", "ButtonHeroNext");

		// Left on in the scene so its Start runs with the screen's first frame; the screen's TurnOn hides it.
		FBonusCardPopup bp = B.Add<FBonusCardPopup>(g, "BonusPopup");
		bp.BonusScreen = bs;
		// The popup has its own inactive fade, plus a Dialog panel that holds the card preview and
		// its texts.
		bp.ScreenFade = B.Add<FUIScreenFade>(bp.gameObject, "ScreenFade", false);
		bp.Dialog = Dialog(bp.gameObject);
		GameObject d = bp.Dialog.gameObject;
		bp.Card = GridItem(d, "Card");
		bp.Name = B.Label(d, "Name");
		bp.Text = B.Label(d, "Text");
		bp.UpgradeText = B.Label(d, "UpgradeText");
		bp.LockedText = B.Label(d, "LockedText");
		// The price is on the Buy button: hidden with it for a card that can't be bought.
		bp.BuyButton = Button(d, "ButtonBuy");
		bp.CurrencyIcon = B.Sprite(bp.BuyButton, "CurrencyIcon");
		bp.CurrencyCost = B.Label(bp.BuyButton, "CurrencyCost");
		bp.CenteredCurrencyCost = B.Label(bp.BuyButton, "CenteredCurrencyCost");
		// Spinner names both the object and its sprite; the field keeps the object.
		bp.Spinner = B.Sprite(d, "Spinner", "Spinner").gameObject;
		Buttons(d, "ButtonCancel");
		bs.BonusPopup = bp;
		return bs;
	}

	static FBonusGridItem GridItem(GameObject parent, string name)
	{
		FBonusGridItem c = B.Add<FBonusGridItem>(parent, name);
		GameObject g = c.gameObject;
		c.Icon = B.Sprite(g, "Icon");
		c.Name = B.Label(g, "Name");
		c.Cost = B.Label(g, "Cost");
		c.CurrencyIcon = B.Sprite(g, "CurrencyIcon");
		c.Count = B.Label(g, "Count");
		// Only the lock's object is kept in the field.
		c.Locked = B.Sprite(g, "Locked", "Lock").gameObject;
		return c;
	}

	// Loads ImageDirectory/<resolution mode>/<one of RandomImageNames> into its UITexture child.
	static FStoryImagePanel StoryImage(GameObject parent, string name, string directory, string image)
	{
		FStoryImagePanel p = B.Add<FStoryImagePanel>(parent, name);
		p.ImageDirectory = directory;
		// With one name in the list, the panel's random choice has no alternative.
		p.RandomImageNames = new string[] { image };
		B.Add<UITexture>(p.gameObject, "Image");
		return p;
	}

	static GameObject StatGridItem()
	{
		// A null parent leaves the entry as a root object outside the HUD, at the world origin.
		FStatScreenEntry e = B.Add<FStatScreenEntry>(null, "StatGridItem");
		GameObject g = e.gameObject;
		e.Icon = B.Sprite(g, "Icon");
		e.RawTexture = B.Add<UITexture>(g, "RawTexture", false);
		e.Name = B.Label(g, "Name");
		e.Text = B.Label(g, "Text");
		return g;
	}

	static FOkPanel OkPanel(GameObject root, string name, string text)
	{
		FOkPanel p = B.Add<FOkPanel>(root, name, false);
		p.ScreenFade = B.Add<FUIScreenFade>(p.gameObject, "ScreenFade", false);
		p.Dialog = Dialog(p.gameObject);
		GameObject d = p.Dialog.gameObject;
		p.TitleBar = B.Obj("TitleBar", d);
		p.Title = B.Label(p.TitleBar, "Title");
		// The text may be empty: OkPanel and AboutPanel start with empty text.
		p.Text = B.Label(d, "Text", text);
		// Ok, Yes and No buttons are all made, and the panel holds a field for each.
		p.OkButton = Button(d, "ButtonOk");
		p.YesButton = Button(d, "ButtonYes");
		p.NoButton = Button(d, "ButtonNo");
		return p;
	}

	static FWaitPanel WaitPanel(GameObject root, string name)
	{
		FWaitPanel p = B.Add<FWaitPanel>(root, name, false);
		p.ScreenFade = B.Add<FUIScreenFade>(p.gameObject, "ScreenFade", false);
		p.Dialog = Dialog(p.gameObject);
		GameObject d = p.Dialog.gameObject;
		p.Text = B.Label(d, "Text");
		p.Spinner = B.Sprite(d, "Spinner", "Spinner").gameObject;
		p.ResultText = B.Label(d, "ResultText");
		p.OkButton = Button(d, "ButtonOk");
		return p;
	}

	// A popup's dialog panel with its in and out transitions (their end calls back, e.g. DialogFadeOutFinish).
	static FPanel Dialog(GameObject parent)
	{
		FPanel d = B.Add<FPanel>(parent, "Dialog");
		Animation a = d.gameObject.AddComponent<Animation>();
		// Both clips are empty, with no length or events set here; the panel reaches them through
		// its fields, and the Animation plays them as DialogIn and DialogOut.
		d.TransitionInClip = new AnimationClip();
		d.TransitionOutClip = new AnimationClip();
		a.AddClip(d.TransitionInClip, "DialogIn");
		a.AddClip(d.TransitionOutClip, "DialogOut");
		return d;
	}

	static void Tabs(GameObject parent, out UISprite[] borders, out UISprite[] backgrounds, params string[] names)
	{
		// Both arrays are sized to the names: one border and one background per tab.
		borders = new UISprite[names.Length];
		backgrounds = new UISprite[names.Length];
		for (int i = 0; i < names.Length; i++)
		{
			GameObject tab = Button(parent, names[i]);
			borders[i] = B.Sprite(tab, "Border");
			backgrounds[i] = B.Sprite(tab, "Background");
		}
	}

	static GameObject Button(GameObject parent, string name)
	{
		GameObject b = B.Obj(name, parent);
		// The caption drops the first six characters, so ButtonLeaderboards shows Leaderboards;
		// each name must therefore be at least six characters long, or Substring throws.
		B.Label(b, "Label", name.Substring(6));
		return b;
	}

	static void Buttons(GameObject parent, params string[] names)
	{
		foreach (string name in names)
		{
			Button(parent, name);
		}
	}
}
