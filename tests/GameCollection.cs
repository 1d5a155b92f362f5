using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine and the game are one process-wide state: their tests run one at a time, on one booted game.
[CollectionDefinition("Game", DisableParallelization = true)]
public class GameCollection : ICollectionFixture<Game>
{
}

public class Game
{
	/// <summary>
	/// A new folder each run, so saved data from earlier runs can't leak in.
	/// </summary>
	public static readonly string DataPath = Path.Combine(Path.GetTempPath(), "MonsterCrewTests-" + Guid.NewGuid().ToString("N"));

	public Game()
	{
		Directory.CreateDirectory(DataPath);
		Run(() => Host.Boot(DataPath));
	}

	// Back to the main menu with no popup open and no game running.
	public static void ToMainMenu()
	{
		if (FApp.World != null)
		{
			FApp.HUD.GameScreen.ButtonMainMenu();
			Host.Frames(2);
		}
		FHUD hud = FApp.HUD;
		// Popups are closed by deactivating them directly, whatever state they were left in.
		foreach (Component popup in new Component[] { hud.OkPanel, hud.POPPanel, hud.WaitPanel, hud.RestorePurchasesPanel, hud.CreditsPanel, hud.AboutPanel, hud.NewsPanel, hud.DebugFileEditor, hud.BonusCardScreen.BonusPopup })
		{
			popup.gameObject.SetActive(false);
		}
		hud.AddScreen(hud.MainMenu, true);
		Host.Frames(2);
	}

	// A new player (news read) in a data folder of its own, at the main menu; nothing the test does logs an error.
	// The saved player is loaded back after.
	public static void NewPlayer(Action test)
	{
		ToMainMenu();
		FApp.CurrentPlayerData.Save();
		string path = Application.persistentDataPath;
		Application.persistentDataPath = Path.Combine(path, "new");
		Directory.CreateDirectory(Application.persistentDataPath);
		// With no prefs file in the new folder, the Load below starts a new player.
		File.Delete(PreviewLabs.PlayerPrefs.GetFilename());
		FNewsManager.Items.ForEach(n => n.Read = true);
		try
		{
			FApp.CurrentPlayerData.Load();
			ToMainMenu();
			Assert.DoesNotMatch("(?m)^(Error|Exception): ", Run(test));
		}
		finally
		{
			ToMainMenu();
			Application.persistentDataPath = path;
			FApp.CurrentPlayerData.Load();
			ToMainMenu();
		}
	}

	// Runs host commands as a user types them; returns what they printed (also passed on to an enclosing Run).
	public static string Run(params string[] commands)
	{
		return Run(() =>
		{
			foreach (string c in commands)
			{
				Host.Execute(c);
			}
		});
	}

	public static string Run(Action action)
	{
		TextWriter saved = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try
		{
			action();
		}
		finally
		{
			Console.SetOut(saved);
			// Output is both captured and written on, so an enclosing Run sees it too.
			saved.Write(output.ToString());
		}
		return output.ToString();
	}
}
