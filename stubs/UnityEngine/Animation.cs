// Stand-in for Unity's legacy Animation: named clips with a length and events, the state of the one playing and its
// time; a clip's events call their function on the object when the playing clip passes their time.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AnimationEvent
	{
		public string functionName;
		public float time;
	}

	public class AnimationClip : Object
	{
		public float length;
		internal readonly List<AnimationEvent> mEvents = new List<AnimationEvent>();

		public void AddEvent(AnimationEvent evt)
		{
			mEvents.Add(evt);
		}
	}

	public class AnimationState
	{
		public string name;
		public float length;
		public float time;
		public float speed = 1;
	}

	public class Animation : Behaviour
	{
		public List<AnimationClip> clips = new List<AnimationClip>();
		protected Dictionary<string, AnimationState> mStates = new Dictionary<string, AnimationState>();
		protected AnimationState mPlaying;
		protected float mStartTime;
		protected float mEventTime;

		public void AddClip(AnimationClip clip, string name)
		{
			clip.name = name;
			clips.Add(clip);
		}

		public AnimationClip GetClip(string name)
		{
			return clips.Find(c => c.name == name);
		}

		public AnimationState this[string name]
		{
			get
			{
				AnimationState state;
				if (!mStates.TryGetValue(name, out state))
				{
					AnimationClip clip = GetClip(name);
					if (clip == null)
					{
						return null;
					}
					state = new AnimationState();
					state.name = name;
					state.length = clip.length;
					mStates[name] = state;
				}
				return state;
			}
		}

		public bool Play(string name)
		{
			AnimationState state = this[name];
			if (state == null)
			{
				return false;
			}
			mPlaying = state;
			// Nothing in this stub advances time after this, unlike Unity, where
			// AnimationState.time follows the clip as it plays.
			state.time = 0;
			mStartTime = Time.time;
			mEventTime = -1;
			return true;
		}

		void Update()
		{
			if (mPlaying == null)
			{
				return;
			}
			float from = mEventTime;
			mEventTime = Mathf.Min((Time.time - mStartTime) * mPlaying.speed, mPlaying.length);
			foreach (AnimationEvent e in GetClip(mPlaying.name).mEvents.ToArray())
			{
				if (e.time > from && e.time <= mEventTime)
				{
					SendMessage(e.functionName);
				}
			}
		}
	}
}
