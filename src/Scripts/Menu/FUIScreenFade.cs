/*
 * Fades a sprite's alpha toward a target at a steady rate. FadeIn targets MaxAlpha and activates
 * the object from fully transparent. FadeOut brings the alpha to zero, then deactivates the
 * object.
 */
using UnityEngine;

[RequireComponent(typeof(UISprite))]
public class FUIScreenFade : MonoBehaviour
{
	public float MaxAlpha = 0.5f;
	public float FadeTime = 0.25f;

	protected float mTarget;
	protected UISprite mSprite;

	public void FadeIn()
	{
		Fade(MaxAlpha);
	}

	public void FadeOut()
	{
		Fade(0f);
	}

	protected void Fade(float alpha)
	{
		mTarget = alpha;
		if (mSprite == null)
		{
			mSprite = GetComponent<UISprite>();
		}
		if (alpha > 0f && !gameObject.activeSelf)
		{
			mSprite.alpha = 0f;
			NGUITools.SetActive(gameObject, true);
		}
	}

	void Update()
	{
		if (mSprite == null)
		{
			return;
		}
		// The rate covers MaxAlpha in FadeTime: 0.5 over 0.25 s is 2 per second, so a partial fade
		// takes proportionally less time.
		float step = Time.deltaTime * MaxAlpha / FadeTime;
		if (mTarget > 0f)
		{
			// Min caps the alpha at the target, so a fade-in never overshoots.
			mSprite.alpha = Mathf.Min(mSprite.alpha + step, mTarget);
		}
		else
		{
			mSprite.alpha = Mathf.Clamp01(mSprite.alpha - step);
			if (mSprite.alpha <= 0f)
			{
				NGUITools.SetActive(gameObject, false);
			}
		}
	}
}
