// Stand-in for Unity's audio: clips know their length (from the WAV header); a source "plays" for the clip's
// length (or forever when looping). Nothing is heard.
using System;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		protected float mLength;

		public float length { get { return mLength; } }

		internal static AudioClip FromWav(byte[] data)
		{
			AudioClip clip = new AudioClip();
			int pos = 12;
			int byteRate = 0;
			while (pos + 8 <= data.Length)
			{
				string id = System.Text.Encoding.ASCII.GetString(data, pos, 4);
				int size = BitConverter.ToInt32(data, pos + 4);
				if (id == "fmt ")
				{
					byteRate = BitConverter.ToInt32(data, pos + 16);
				}
				else if (id == "data" && byteRate > 0)
				{
					// Data bytes over byte rate, 0 without fmt before data; Unity decodes the
					// clip.
					clip.mLength = (float)size / byteRate;
				}
				pos += 8 + size + (size & 1);
			}
			return clip;
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public float pitch = 1;
		public bool loop;
		protected float mStartTime = -1;

		public bool isPlaying
		{
			get
			{
				if (mStartTime < 0 || clip == null)
				{
					return false;
				}
				return loop || Time.time - mStartTime < clip.length / Math.Max(pitch, 0.01f);
			}
		}

		public void Play()
		{
			mStartTime = Time.time;
		}

		public void Stop()
		{
			mStartTime = -1;
		}
	}

	public class AudioListener : Behaviour
	{
	}
}
