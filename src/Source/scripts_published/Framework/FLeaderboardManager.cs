/*
 * Keeps the last leaderboard fetched from the Java plugin. Refresh asks for scores, and
 * ScoresLoaded parses the reply into entries and tells the HUD to update.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FLeaderboardManager
{
	protected static List<FScoreEntry> mScores = new List<FScoreEntry>();

	public static List<FScoreEntry> Scores
	{
		get { return mScores; }
	}

	public static void Init()
	{
		Refresh();
	}

	// the Java side answers with FPluginRelay.ScoresLoaded
	public static void Refresh()
	{
		FPluginRelay.Java.CallStatic("LeaderboardRequestScores");
	}

	public static void ShowLeaderboardUI()
	{
		FPluginRelay.Java.CallStatic("LeaderboardShowUI");
	}

	// "name:score;name:score..."
	public static void ScoresLoaded(string scores)
	{
		// The old list is dropped even when the new reply has no valid entry.
		mScores.Clear();
		foreach (string entry in scores.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
		{
			// The split is at the last colon, so a name containing colons stays whole: "a:b:42"
			// gives name "a:b" and score 42. An entry with an empty name or a non-numeric score is
			// logged and skipped.
			int colon = entry.LastIndexOf(':');
			int score;
			if (colon <= 0 || !int.TryParse(entry.Substring(colon + 1), out score))
			{
				Debug.LogError("Bad leaderboard score: " + entry);
				continue;
			}
			mScores.Add(new FScoreEntry(entry.Substring(0, colon), score, FScoreEntryTypes.GameCircle, null));
		}

		if (FApp.HUD != null)
		{
			FApp.HUD.ScoresUpdated();
		}
	}
}
