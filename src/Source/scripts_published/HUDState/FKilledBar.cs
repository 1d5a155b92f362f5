/*
 * Allows an ad only after SecondsBeforeAd of real time have passed since the bar was last enabled.
 */
using UnityEngine;

public class FKilledBar : FPanel
{
	public float SecondsBeforeAd = 1.0f;

	protected float mOnTime;

	void OnEnable()
	{
		mOnTime = Time.realtimeSinceStartup;
	}

	public bool CanShowAd()
	{
		return (Time.realtimeSinceStartup - mOnTime) >= SecondsBeforeAd;
	}
}
