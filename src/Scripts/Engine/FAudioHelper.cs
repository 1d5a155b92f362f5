/*
 * Controls one pooled AudioSource. It plays a clip at a world position, fades the volume in or out
 * over frames with smoothstep easing, and hands itself back through
 * FApp.SoundManager.ReleaseHelper. Each public control method stops running coroutines first, so
 * only the newest fade or pending release stays active, and OnReleaseObject resets the source for
 * reuse.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class FAudioHelper: MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	}
	
	/// <summary>
	/// The ratio runs from 1 down to 0 as time passes. A fadeTime of 0 skips the loop and stops the
	/// sound at once.
	/// </summary>
	protected IEnumerator DoFadeOut(float baseVolume, float fadeTime, bool releaseWhenDone)
	{
		float fadeTimeRemaining = fadeTime;

		while(fadeTimeRemaining > 0)
		{
			float ratio = fadeTimeRemaining / fadeTime;
			ratio = FUtil.smoothstep(ratio);
			audio.volume = ratio * baseVolume;

			fadeTimeRemaining -= Time.deltaTime;
			yield return null;
		}

		audio.Stop();
		if (releaseWhenDone)
		{
			Release();
		}
	}
	
	/// <summary>
	/// Counts the delay down frame by frame before Play; the volume then eases up from 0 toward
	/// targetVolume.
	/// </summary>
	protected IEnumerator DoFadeIn(float targetVolume, float fadeTime, float startDelayTime)
	{
		if (startDelayTime > 0)
		{
			audio.Stop();
		}

		float delayTimeRemaining = startDelayTime;
		while (delayTimeRemaining > 0)
		{
			delayTimeRemaining -= Time.deltaTime;
			yield return null;
		}

		audio.Play();

		float fadeTimeRemaining = fadeTime;
		while (fadeTimeRemaining > 0)
		{
			float ratio = fadeTimeRemaining / fadeTime;
			ratio = FUtil.smoothstep(ratio);
			audio.volume = (1 - ratio) * targetVolume;

			fadeTimeRemaining -= Time.deltaTime;
			yield return null;
		}
	}
	
	public void OnReleaseObject()
	{
		audio.Stop();
		audio.clip = null;
		audio.pitch = 1;
		audio.volume = 1;
		audio.loop = false;
		StopAllCoroutines();
	}

	/// <summary>
	/// A volume at or below FUtil.Epsilon is not played, but with selfDestruct the helper is still
	/// released after the clip's duration.
	/// </summary>
	public void PlayAtPoint(AudioClip clip, Vector3 position, float volume, float pitch, bool looping = false, bool selfDestruct = true)
	{
		transform.position = position;
		audio.clip = clip;
		audio.volume = volume;
		audio.pitch = pitch;
		audio.loop = looping;
		if (volume > FUtil.Epsilon)
		{
			audio.Play();
		}
		if (selfDestruct)
		{
			StartCoroutine(WaitThenRelease());
		}
	}

	/// <summary>
	/// Cancels any fade or pending release and resumes playback if it was stopped.
	/// </summary>
	public void SetVolume(float volume)
	{
		StopAllCoroutines();
		if (!audio.isPlaying)
		{
			audio.Play();
		}
		audio.volume = volume;
	}

	public void FadeOut(float fadeTime, bool releaseWhenDone)
	{
		StopAllCoroutines();
		StartCoroutine(DoFadeOut(audio.volume, fadeTime, releaseWhenDone));
	}

	public void FadeIn(float fadeTime, float targetVolume, float startDelayTime)
	{
		StopAllCoroutines();
		if (startDelayTime > 0)
		{
			audio.Stop();
		}
		StartCoroutine(DoFadeIn(targetVolume, fadeTime, startDelayTime));
	}

	public void Release()
	{
		FApp.SoundManager.ReleaseHelper(this);
	}

	/// <summary>
	/// Divides by pitch because a higher pitch plays the clip faster: a 2 s clip at pitch 2 waits
	/// 1.1 s, including the 0.1 s margin.
	/// </summary>
	protected IEnumerator WaitThenRelease()
	{
		float waitTime = audio.clip.length / audio.pitch + 0.1f;
		yield return new WaitForSeconds(waitTime);
		Release();
	}
}
