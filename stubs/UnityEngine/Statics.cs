// Stand-ins for Unity's static services: Time (fixed 1/60 s frames), Input (keys and taps the host presses), Debug
// (standard output), Screen, Application (persistentDataPath is the host's folder), QualitySettings, Gizmos
// (an editor drawing aid: nothing to draw here).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		public const float FrameTime = 1f / 60f;
		static int sFrameCount;

		public static float time { get { return sFrameCount * FrameTime; } }
		public static float realtimeSinceStartup { get { return time; } }
		public static float deltaTime { get { return FrameTime; } }
		public static int frameCount { get { return sFrameCount; } }

		internal static void Advance()
		{
			sFrameCount++;
		}
	}

	public enum KeyCode
	{
		None = 0,
		Escape = 27,
		Mouse0 = 323
	}

	public static class Input
	{
		internal static readonly HashSet<KeyCode> sKeysDown = new HashSet<KeyCode>();

		public static bool GetKeyDown(KeyCode key)
		{
			return sKeysDown.Contains(key);
		}

		// a tap on the screen is mouse button 0
		public static bool GetMouseButtonDown(int button)
		{
			return sKeysDown.Contains(KeyCode.Mouse0 + button);
		}

		public static void ResetInputAxes()
		{
			sKeysDown.Clear();
		}

		// The host presses a key for the next frame.
		public static void PressKey(KeyCode key)
		{
			sKeysDown.Add(key);
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}

		public static void LogWarning(object message)
		{
			Console.WriteLine("Warning: " + message);
		}

		public static void LogError(object message)
		{
			Console.WriteLine("Error: " + message);
		}
	}

	public static class Screen
	{
		public static int width = 1280;
		public static int height = 800;
	}

	public enum RuntimePlatform
	{
		IPhonePlayer = 8,
		Android = 11
	}

	public static class Application
	{
		internal static string sLoadedLevelName = string.Empty;
		static string sPersistentDataPath;

		public static bool isPlaying { get { return true; } }
		public static bool isEditor { get { return false; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static string dataPath { get { return AppContext.BaseDirectory; } }
		public static int targetFrameRate { get; set; }
		public static string loadedLevelName { get { return sLoadedLevelName; } }

		// The host sets where the player's files live (Unity's is a per-app folder on the device).
		public static string persistentDataPath
		{
			get
			{
				if (sPersistentDataPath == null)
				{
					sPersistentDataPath = Path.Combine(Path.GetTempPath(), "MonsterCrew");
				}
				Directory.CreateDirectory(sPersistentDataPath);
				return sPersistentDataPath;
			}
			set { sPersistentDataPath = value; }
		}

		public static void LoadLevel(string name)
		{
			Player.RequestLevel(name);
		}
	}

	public static class QualitySettings
	{
		// nothing is drawn here
		public static void SetQualityLevel(int index, bool applyExpensiveChanges)
		{
		}
	}

	public static class Gizmos
	{
		public static void DrawCube(Vector3 center, Vector3 size)
		{
		}

		public static void DrawWireCube(Vector3 center, Vector3 size)
		{
		}

		public static void DrawIcon(Vector3 center, string name)
		{
		}
	}
}
