using UnityEngine;

public static class FGameObjectExtensions
{
	// plays the named clip of the object's Animation, if it has one; rewind false keeps the clip's time
	public static void PlayAnim(this GameObject gameObject, string name, float speed = 1, bool rewind = true)
	{
		Animation anim = gameObject.animation;
		if (anim == null || !FUtil.StringValid(name) || anim[name] == null)
		{
			return;
		}

		AnimationState state = anim[name];
		// The time is read before Play and put back after, so rewind false resumes where the clip
		// was.
		float time = state.time;
		state.speed = speed;
		anim.Play(name);
		state.time = rewind ? 0 : time;
	}

	// restarts every particle system in the hierarchy
	public static void PlayParticleSystemsAndTrailsRecursive(this GameObject gameObject)
	{
		foreach (ParticleSystem system in gameObject.GetComponentsInChildren<ParticleSystem>())
		{
			// Cleared first so old particles go and each system starts over.
			system.Clear();
			system.Play();
		}
	}
}
