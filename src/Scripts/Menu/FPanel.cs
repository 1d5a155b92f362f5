/*
 * Shows and hides a panel's GameObject, playing an optional transition clip on its Animation
 * component through NGUI's ActiveAnimation, or switching it on or off at once when there is
 * nothing to play. Turning on uses EnableThenPlay, so the object is active before the clip starts;
 * turning off uses DisableAfterForward, so the object stays active until the clip finishes and is
 * then deactivated. Each animated path can name a method to call when the clip ends, sent to a
 * given recipient or, if none is given, to the panel's own GameObject. PlayAnimation plays a clip
 * without changing the active state.
 */
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
public class FPanel : MonoBehaviour
{
    public AnimationClip TransitionInClip;
    public AnimationClip TransitionOutClip;


    public bool On
    {
        // Uses activeInHierarchy, so a panel that is itself active reads as off when a parent is
        // inactive, and a panel in its turn-off clip still reads as on until the clip ends.
        get { return gameObject.activeInHierarchy; }
    }
    public bool Off
    {
        get { return !On; }
    }


    public virtual void TurnOn()
    {
        // An empty end function means no callback is registered, so the recipient passed here has
        // no effect.
        TurnOn(TransitionInClip, string.Empty, gameObject);
    }
    public virtual void TurnOn(string endFunction, GameObject endRecipient = null)
    {
        TurnOn(TransitionInClip, endFunction, endRecipient);
    }
    public virtual void TurnOn(AnimationClip animToUse, string endFunction = "", GameObject endRecipient = null)
    {
        // Falls back to plain activation when either the clip or the Animation component is
        // missing; for example, with TransitionInClip unset the object is activated at once and
        // endFunction is never called.
        if (animToUse != null && animation != null)
        {
			ActiveAnimation aa = ActiveAnimation.Play(animation, animToUse.name, AnimationOrTween.Direction.Forward, AnimationOrTween.EnableCondition.EnableThenPlay, AnimationOrTween.DisableCondition.DoNotDisable);
            // A callback is attached only for a non-empty name and only if Play returned an
            // animation.
            if (aa != null && !string.IsNullOrEmpty(endFunction))
            {
                aa.callWhenFinished = endFunction;
                if (endRecipient == null)
                {
                    aa.eventReceiver = gameObject;
                }
                else
                {
                    aa.eventReceiver = endRecipient;
                }
            }
        }
        else
        {
            NGUITools.SetActive(gameObject, true);
        }
    }
    public virtual void TurnOn(string animName, string endFunction, GameObject endRecipient)
    {
        // Unlike the clip overload, only the Animation component is checked; the name is passed to
        // Play as given.
        if (animation != null)
        {
			ActiveAnimation aa = ActiveAnimation.Play(animation, animName, AnimationOrTween.Direction.Forward, AnimationOrTween.EnableCondition.EnableThenPlay, AnimationOrTween.DisableCondition.DoNotDisable);
			if (aa != null && !string.IsNullOrEmpty(endFunction))
            {
                aa.callWhenFinished = endFunction;
                if (endRecipient == null)
                {
                    aa.eventReceiver = gameObject;
                }
                else
                {
                    aa.eventReceiver = endRecipient;
                }
            }
        }
        else
        {
            NGUITools.SetActive(gameObject, true);
        }
    }
    public virtual void TurnOnImmediate()
    {
        NGUITools.SetActive(gameObject, true);
    }


    public virtual void TurnOff()
    {
        TurnOff(TransitionOutClip, string.Empty, gameObject);
    }
    public virtual void TurnOff(string endFunction, GameObject endRecipient = null)
    {
        TurnOff(TransitionOutClip, endFunction, endRecipient);
    }
    public virtual void TurnOff(AnimationClip animToUse, string endFunction = "", GameObject endRecipient = null)
    {
        if (animToUse != null && animation != null)
        {
			// DoNothing leaves an inactive panel inactive instead of enabling it just to play the
			// exit clip.
			ActiveAnimation aa = ActiveAnimation.Play(animation, animToUse.name, AnimationOrTween.Direction.Forward, AnimationOrTween.EnableCondition.DoNothing, AnimationOrTween.DisableCondition.DisableAfterForward);
			if (aa != null && !string.IsNullOrEmpty(endFunction))
            {
                aa.callWhenFinished = endFunction;
                if (endRecipient == null)
                {
                    aa.eventReceiver = gameObject;
                }
                else
                {
                    aa.eventReceiver = endRecipient;
                }
            }
        }
        else
        {
            // Without a clip, the panel is hidden at once and any endFunction is skipped, so
            // callers cannot rely on the callback firing.
            NGUITools.SetActive(gameObject, false);
        }
    }
    public virtual void TurnOff(string animName, string endFunction, GameObject endRecipient)
    {
        if (animation != null)
        {
			ActiveAnimation aa = ActiveAnimation.Play(animation, animName, AnimationOrTween.Direction.Forward, AnimationOrTween.EnableCondition.DoNothing, AnimationOrTween.DisableCondition.DisableAfterForward);
			if (aa != null && !string.IsNullOrEmpty(endFunction))
            {
                aa.callWhenFinished = endFunction;
                if (endRecipient == null)
                {
                    aa.eventReceiver = gameObject;
                }
                else
                {
                    aa.eventReceiver = endRecipient;
                }
            }
        }
        else
        {
            NGUITools.SetActive(gameObject, false);
        }
    }
    public virtual void TurnOffImmediate()
    {
        NGUITools.SetActive(gameObject, false);
    }


    public virtual void PlayAnimation(string animationName, string endFunction = "", GameObject endRecipient = null)
    {
        if (animation != null)
        {
			// Neither enables nor disables the object, and with no Animation component nothing is
			// played and no callback fires.
			ActiveAnimation aa = ActiveAnimation.Play(animation, animationName, AnimationOrTween.Direction.Forward, AnimationOrTween.EnableCondition.DoNothing, AnimationOrTween.DisableCondition.DoNotDisable);
			if (aa != null && !string.IsNullOrEmpty(endFunction))
            {
                aa.callWhenFinished = endFunction;
                if (endRecipient == null)
                {
                    aa.eventReceiver = gameObject;
                }
                else
                {
                    aa.eventReceiver = endRecipient;
                }
            }
        }
    }
}
