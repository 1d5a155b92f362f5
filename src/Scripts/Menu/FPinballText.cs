/*
 * Counts a label's number up or down to a new value over a given time. SetNumber starts from the
 * number currently shown, and Update interpolates linearly and rounds until the target is reached.
 * Going from 0 to 100 over 2 seconds, the label shows 25 after 0.5 s.
 */
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class FPinballText : MonoBehaviour
{
	protected UILabel mLabel;
	protected int mFrom;
	protected int mTarget;
	protected int mShown;
	protected float mTime;
	protected float mDuration;

	public void SetNumber(int value, float seconds, bool immediate)
	{
		if (mLabel == null)
		{
			mLabel = GetComponent<UILabel>();
		}
		// Starting from mShown rather than the old target lets a new value take over a count in
		// progress without a jump.
		mFrom = mShown;
		mTarget = value;
		mTime = 0f;
		mDuration = seconds;
		if (immediate || seconds <= 0f)
		{
			mShown = value;
			mLabel.text = value.ToString();
		}
	}

	void Update()
	{
		// Nothing happens before the first SetNumber call, because the label is fetched there.
		if (mLabel == null || mShown == mTarget)
		{
			return;
		}
		mTime += Time.deltaTime;
		mShown = Mathf.RoundToInt(mFrom + (mTarget - mFrom) * Mathf.Clamp01(mTime / mDuration));
		mLabel.text = mShown.ToString();
	}
}
