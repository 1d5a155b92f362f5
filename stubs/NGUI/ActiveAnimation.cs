// Stand-in for NGUI's ActiveAnimation: plays a clip and, when it ends, applies the disable condition and calls back.
using AnimationOrTween;
using UnityEngine;

public class ActiveAnimation : MonoBehaviour
{
	public GameObject eventReceiver;
	public string callWhenFinished;
	protected DisableCondition mDisable;
	protected float mTimeLeft;
	protected bool mPlaying;

	/// <summary>
	/// playDirection is ignored here and the clip always runs forward, whereas NGUI's Play can run
	/// it backwards for Reverse or Toggle.
	/// </summary>
	public static ActiveAnimation Play(Animation anim, string clipName, Direction playDirection, EnableCondition enableBeforePlay, DisableCondition disableCondition)
	{
		GameObject go = anim.gameObject;
		if (!go.activeInHierarchy)
		{
			if (enableBeforePlay != EnableCondition.EnableThenPlay)
			{
				return null;
			}
			NGUITools.SetActive(go, true);
		}
		ActiveAnimation aa = go.GetComponent<ActiveAnimation>();
		if (aa == null)
		{
			aa = go.AddComponent<ActiveAnimation>();
		}
		AnimationState state = anim[clipName];
		aa.eventReceiver = null;
		aa.callWhenFinished = null;
		aa.mDisable = disableCondition;
		aa.mTimeLeft = state != null ? state.length : 0f;
		aa.mPlaying = true;
		anim.Play(clipName);
		return aa;
	}

	void Update()
	{
		if (!mPlaying)
		{
			return;
		}
		mTimeLeft -= Time.deltaTime;
		if (mTimeLeft > 0f)
		{
			return;
		}
		mPlaying = false;
		if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
		{
			eventReceiver.SendMessage(callWhenFinished, SendMessageOptions.DontRequireReceiver);
		}
		if (!mPlaying && mDisable == DisableCondition.DisableAfterForward)
		{
			NGUITools.SetActive(gameObject, false);
		}
	}
}
