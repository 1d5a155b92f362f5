/*
 * Applies text settings to the static properties of FConfig by reflection. ProcessString splits
 * the text into entries and skips blanks and // comments. A bare name becomes true and -name
 * becomes false. For name = value it picks a type from the value's form (quoted string, float,
 * int, bool) and calls Set, which assigns only when the named public property has exactly that
 * type. Several properties forward to FAdManager statics, so the same text also tunes ad and
 * rating timing.
 */
using UnityEngine;
using System.Reflection;


internal class FConfig
{
	public static void ProcessString( string str )
	{
		if (str == null) return;

		// Entries may be separated by newlines or by |||, so a one-line string such as a=1|||b=2
		// holds two settings; the i in error messages counts these entries from 0.
		string[] lines = str.Split(new string[] { "\r\n", "\n", "|||" }, System.StringSplitOptions.None);
		for (int i = 0; i < lines.Length; ++i)
		{
			string line = lines[i].Trim();
			
			if (line.Length == 0 ||
			    (line.Length >= 2 && line[0] == '/' && line[1] == '/'))
			{
				// empty line or comment line
				continue;
			}
			
			int eqIndex = line.IndexOf('=');
			if (eqIndex < 0)
			{
			 	bool assignValue = true;
				if (line[0] == '-')
				{
					assignValue = false;
					line = line.Substring(1);
					line = line.Trim();
				}
				
				if (line.Length <= 0)
				{
					Debug.LogError("empty config variable name on line "+i);
					continue;
				}
				
				Set(line, assignValue);
				continue;
			}
			
			string name = line.Substring(0, eqIndex);
			name = name.Trim();
			if (name.Length <= 0)
			{
				Debug.LogError("empty config variable name on line "+i);
				continue;
			}

			string data = line.Substring(eqIndex+1);
			data = data.Trim();
			if (data.Length <= 0)
			{
				Debug.LogError("missing config data on line "+i);
				continue;
			}
			
			int tempInt = 0;
			float tempFloat = 0; 
			bool tempBool = false;
			bool success = false;
			
			if (data[0] == '\"')
			{
				// string, make sure has a closing '\"'
				int endIndex;
				if (data.Length > 1 && data[data.Length - 1] == '\"')
				{
					endIndex = data.Length-2;
				}
				else
				{
					endIndex = data.Length - 1;
				}
				// Drops the quotes. "abc" (length 5) gives endIndex 3 and the text abc; an entry
				// with no closing quote, as in "abc, also gives endIndex 3 and the same text.
				data = data.Substring(1, endIndex);
				success = Set(name, data);
			}
			else if (FParse.TryFloat(data, out tempFloat))
			{
				// we got a float
				success = Set(name, tempFloat);
				// If the float parse accepts an integral value such as 5 and the property is an
				// int, the float Set fails on type and this retry assigns it as an int.
				if (!success && int.TryParse(data, out tempInt))
				{
					// try an int
					success = Set(name, tempInt);
				}
			}
			else if (int.TryParse(data, out tempInt))
			{
				// we got an integer value
				success = Set(name, tempInt);
			}
			else if (bool.TryParse(data, out tempBool))
			{
				// we got a bool
				success = Set(name, tempBool);
			}				
			
			// Also reached when no parse matched the value, and after Set has already logged an
			// unknown name.
			if (!success)
			{
				Debug.LogError("Config for '"+name+"' is the wrong type.");
			}
		}
	}
	
	private static bool mMusic = true;

	public static bool Set<T>( string name, T val)
	{
		// GetProperty finds only public properties and matches the name case-sensitively, so the
		// private mMusic field cannot be set this way.
		PropertyInfo pi = typeof(FConfig).GetProperty(name);
		if (pi != null)
		{
			// Requires an exact type match with no conversion, so a float value never reaches an
			// int property, or the reverse.
			if (pi.PropertyType == val.GetType())
			{
				pi.SetValue(null, val, null);
			}
			else
			{
				return false;
			}
		}
		else
		{
			Debug.LogError("'"+name+"' is not a defined config property.");
			return false;
		}
		
		return true;
	}


    // Game-specific parameters
	public static bool UseStompAnims { get; set; }
	
	public static bool AlwaysShowAds { get; set; }
	
	public static bool Music 
	{
		get
		{
			return mMusic;
		}
		set
		{
			// Turning music off fades the current music out over 1 second when a sound manager
			// exists; turning it on only stores the flag.
			if (FApp.SoundManager != null && !value)
			{
				FApp.SoundManager.FadeOutMusic(1.0f);
			}
			mMusic = value;
		}
	}
	
	public static bool LogFileOn { get; set; }
	public static bool ResetAchievementsWithData { get; set; }
	public static string NewsURL { get; set; }
	
	public static float GameTimeBetweenRatingRequests
	{
		get { return FAdManager.GameTimeBetweenRatingRequests; }
		set { FAdManager.GameTimeBetweenRatingRequests = value; }
	}
	
	public static float CalendarTimeBetweenRatingRequests
	{
		get { return FAdManager.CalendarTimeBetweenRatingRequests; }
		set { FAdManager.CalendarTimeBetweenRatingRequests = value; }
	}
	
	public static float GameTimeToIgnoreSessionCount
	{
		get { return FAdManager.GameTimeToIgnoreSessionCount; }
		set { FAdManager.GameTimeToIgnoreSessionCount = value; }
	}
	
	public static int NumSessionsBeforeRatingRequest
	{
		get { return FAdManager.NumSessionsBeforeRatingRequest; }
		set { FAdManager.NumSessionsBeforeRatingRequest = value; }
	}
	
	public static float GameTimeBetweenAds
	{
		get { return FAdManager.GameTimeBetweenAds; }
		set { FAdManager.GameTimeBetweenAds = value; }
	}
	
	public static float CalendarTimeBetweenAds
	{
		get { return FAdManager.CalendarTimeBetweenAds; }
		set { FAdManager.CalendarTimeBetweenAds = value; }
	}
	
	public static float GameTimeBetweenEarlyAds
	{
		get { return FAdManager.GameTimeBetweenEarlyAds; }
		set { FAdManager.GameTimeBetweenEarlyAds = value; }
	}
	
	public static float CalendarTimeBetweenEarlyAds
	{
		get { return FAdManager.CalendarTimeBetweenEarlyAds; }
		set { FAdManager.CalendarTimeBetweenEarlyAds = value; }
	}
	
	public static float TimeSinceAppStartedBeforeAd
	{
		get { return FAdManager.TimeSinceAppStartedBeforeAd; }
		set { FAdManager.TimeSinceAppStartedBeforeAd = value; }
	}
	
	public static float TimeSinceMultitaskToBeNewSession
	{
		get { return FAdManager.TimeSinceMultitaskToBeNewSession; }
		set { FAdManager.TimeSinceMultitaskToBeNewSession = value; }
	}
	
	public static float ChartboostMoreGamesWeight
	{
		get { return FAdManager.ChartboostMoreGamesWeight; }
		set { FAdManager.ChartboostMoreGamesWeight = value; }
	}
	
}
