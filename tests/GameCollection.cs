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
		foreach (Component popup in new Component[] { hud.OkPanel, hud.POPPanel, hud.WaitPanel, hud.RestorePurchasesPanel, hud.CreditsPanel, hud.AboutPanel, hud.NewsPanel, hud.DebugFileEditor, hud.BonusCardScreen.BonusPopup })
		{
			popup.gameObject.SetActive(false);
		}
		hud.AddScreen(hud.MainMenu, true);
		Host.Frames(2);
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
			saved.Write(output.ToString());
		}
		return output.ToString();
	}
}
