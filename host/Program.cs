/*
 * Runs the game from a console: Main picks the data folder and calls Boot, which registers the
 * prefabs and scenes, loads MainMenu and steps 60 frames. Each input line then goes to Execute,
 * which parses a command, acts on a named GameObject or the keyboard, and normally ends with one
 * frame. Act drives a widget by message, slider value or label text, and Show prints active
 * widgets with their hierarchy paths. Reading stops at the end of input or on quit.
 */
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

// The start: does Unity's part (prefabs, scenes, frames, input) and reads the user's commands, one a line.
public static class Host
{
	public static void Main(string[] args)
	{
		string data = Environment.GetEnvironmentVariable("MONSTERCREW_DATA");
		// A later --data wins over an earlier one and over MONSTERCREW_DATA; a --data in last
		// place has no value and is ignored.
		for (int i = 0; i + 1 < args.Length; i++)
		{
			if (args[i] == "--data")
			{
				data = args[i + 1];
			}
		}
		// With neither given, the data goes to a MonsterCrew folder in the user's local
		// application data.
		Boot(data ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "MonsterCrew"));
		string line;
		// Execute returns false only on quit, which ends the loop just as the end of input does.
		while ((line = Console.ReadLine()) != null && Execute(line))
		{
		}
	}

	// Registers the prefabs and scenes, builds the boot scene "MainMenu" and runs a second of frames.
	public static void Boot(string dataPath)
	{
		Application.persistentDataPath = dataPath;
		MainMenuScene.Register();
		Player.LoadScene("MainMenu");
		Frames(60);
	}

	public static void Frames(int count)
	{
		for (int i = 0; i < count; i++)
		{
			Player.Frame();
		}
	}

	// One command, then a frame; false on quit.
	public static bool Execute(string line)
	{
		// At most three words: the command, the object name and the rest kept whole, so "press
		// Button OnClick 5" gives the rest "OnClick 5".
		string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
		{
			return true;
		}
		// Only an object that Find returns is acted on, so press, slide and type report a name
		// with no match as missing.
		GameObject target = words.Length > 1 ? GameObject.Find(words[1]) : null;
		string arg = words.Length > 1 ? words[1] : null;
		int count;
		float seconds;
		object key;
		switch (words[0])
		{
			case "quit":
				return false;
			case "frames":
				if (!int.TryParse(arg, out count))
				{
					goto default;
				}
				// Frames(count - 1) plus the frame at the end of Execute gives count frames, e.g.
				// "frames 1" runs exactly one; 0 or less still runs one.
				Frames(count - 1);
				break;
			case "wait":
				if (!FParse.TryFloat(arg, out seconds))
				{
					goto default;
				}
				// Seconds are rounded up to whole frames, less the closing one: with a 0.02 s
				// frame, "wait 0.05" gives CeilToInt(2.5) = 3 frames in all.
				Frames(Mathf.CeilToInt(seconds / Time.FrameTime) - 1);
				break;
			case "key":
				if (!Enum.TryParse(typeof(KeyCode), arg, out key))
				{
					goto default;
				}
				Input.PressKey((KeyCode)key);
				break;
			case "show":
				// Show returns before the frame below, so looking at the screen never advances the
				// game.
				Show(target, words.Length > 1);
				return true;
			case "press":
			case "slide":
			case "type":
				if (target == null)
				{
					Console.WriteLine("No active object '" + arg + "'.");
					return true;
				}
				Act(words[0], target, words.Length > 2 ? words[2] : string.Empty);
				break;
			default:
				// Unknown commands and bad arguments only print this usage; no frame runs.
				Console.WriteLine("Commands: press OBJECT METHOD [ARG], slide OBJECT VALUE, type OBJECT TEXT, key NAME, frames N, wait SECONDS, show [OBJECT], quit");
				return true;
		}
		Player.Frame();
		return true;
	}

	static void Act(string command, GameObject target, string rest)
	{
		if (command == "press")
		{
			string[] parts = rest.Split(' ', 2);
			// The first word of the rest is the method name; Parse turns any remainder into the
			// one message argument.
			target.SendMessage(parts[0], parts.Length > 1 ? Parse(parts[1]) : null);
		}
		else if (command == "slide")
		{
			float value;
			if (target.GetComponent<UISlider>() == null || !FParse.TryFloat(rest, out value))
			{
				Console.WriteLine("No slider on '" + target.name + "', or VALUE is no number.");
				return;
			}
			// The slider clamps to 0..1 and tells its receiver only on a change; calling onPress
			// with false then stands in for the finger lifting.
			target.GetComponent<UISlider>().sliderValue = value;
			UIEventListener listener = target.GetComponent<UIEventListener>();
			if (listener != null && listener.onPress != null)
			{
				listener.onPress(target, false);
			}
		}
		else if (target.GetComponent<UILabel>() == null)
		{
			Console.WriteLine("No label on '" + target.name + "'.");
		}
		else
		{
			// A typed literal \n becomes a line break, the reverse of what Show prints.
			target.GetComponent<UILabel>().text = rest.Replace("\\n", "\n");
		}
	}

	static object Parse(string arg)
	{
		int i;
		float f;
		// Integers are tried first and both parses are culture-invariant, so "3" arrives as int,
		// "3.5" as float and anything else as a string.
		if (int.TryParse(arg, NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
		{
			return i;
		}
		if (float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out f))
		{
			return f;
		}
		return arg;
	}

	// What the screen shows: each active label as "path: text", each active sprite as "path [sprite]".
	static void Show(GameObject under, bool named)
	{
		if (named && under == null)
		{
			Console.WriteLine("No active object to show.");
			return;
		}
		foreach (MonoBehaviour w in Resources.FindObjectsOfTypeAll(typeof(MonoBehaviour)))
		{
			if (!w.gameObject.activeInHierarchy || (under != null && !IsUnder(w.transform, under.transform)))
			{
				continue;
			}
			UILabel label = w as UILabel;
			UISprite sprite = w as UISprite;
			UITexture texture = w as UITexture;
			if (label != null)
			{
				Console.WriteLine(PathOf(w.transform) + ": " + label.text.Replace("\n", "\\n"));
			}
			else if (sprite != null)
			{
				Console.WriteLine(PathOf(w.transform) + " [" + sprite.spriteName + "]");
			}
			else if (texture != null)
			{
				Texture image = texture.material.mainTexture;
				Console.WriteLine(PathOf(w.transform) + " <" + (image != null ? image.name : string.Empty) + ">");
			}
		}
	}

	static bool IsUnder(Transform t, Transform root)
	{
		// The root counts as under itself, so "show X" includes X's own widgets.
		for (; t != null; t = t.parent)
		{
			if (t == root)
			{
				return true;
			}
		}
		return false;
	}

	static string PathOf(Transform t)
	{
		// Builds a slash-separated path from the top object down, e.g. HUD/NewsPanel/Title.
		return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
	}
}
