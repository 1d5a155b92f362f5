/*
 * Hands out the Tip nuggets in turn, wrapping back to the first after the last. It returns an
 * empty string when there are no tips or Init has not run.
 */
using System.Collections.Generic;

public class FTipManager
{
	protected static List<string> mTips = new List<string>();
	protected static int mNextTip;

	public static void Init()
	{
		mTips = FApp.TextNuggetManager.GetNuggets("Tip");
		mNextTip = 0;
	}

	public static string GetNextTip()
	{
		if (mTips.Count <= 0)
		{
			return string.Empty;
		}

		string tip = mTips[mNextTip];
		mNextTip = (mNextTip + 1) % mTips.Count;
		return tip;
	}
}
