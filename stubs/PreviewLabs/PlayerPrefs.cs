// Stand-in for PreviewLabs' PlayerPrefs: keys kept in a text file in persistentDataPath, loaded on first use, written on Flush.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

namespace PreviewLabs
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> sData;
		static string sPath;

		static Dictionary<string, object> Data
		{
			get
			{
				if (sData == null || sPath != GetFilename())
				{
					sPath = GetFilename();
					sData = new Dictionary<string, object>();
					if (File.Exists(sPath))
					{
						foreach (string line in File.ReadAllLines(sPath))
						{
							string[] parts = line.Split('\t');
							if (parts.Length != 3)
							{
								continue;
							}
							string value = Unescape(parts[2]);
							switch (parts[1])
							{
								case "i": sData[Unescape(parts[0])] = int.Parse(value, CultureInfo.InvariantCulture); break;
								case "f": sData[Unescape(parts[0])] = float.Parse(value, CultureInfo.InvariantCulture); break;
								default: sData[Unescape(parts[0])] = value; break;
							}
						}
					}
				}
				return sData;
			}
		}

		public static string GetFilename()
		{
			return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
		}

		static T Get<T>(string key, T defaultValue)
		{
			object value;
			return Data.TryGetValue(key, out value) && value is T ? (T)value : defaultValue;
		}

		public static int GetInt(string key)
		{
			return Get(key, 0);
		}
		public static int GetInt(string key, int defaultValue)
		{
			return Get(key, defaultValue);
		}
		public static float GetFloat(string key)
		{
			return Get(key, 0f);
		}
		public static float GetFloat(string key, float defaultValue)
		{
			return Get(key, defaultValue);
		}
		public static string GetString(string key)
		{
			return Get(key, "");
		}
		public static string GetString(string key, string defaultValue)
		{
			return Get(key, defaultValue);
		}
		public static void SetInt(string key, int value)
		{
			Data[key] = value;
		}
		public static void SetFloat(string key, float value)
		{
			Data[key] = value;
		}
		public static void SetString(string key, string value)
		{
			Data[key] = value;
		}

		public static bool HasKey(string key)
		{
			return Data.ContainsKey(key);
		}

		public static void DeleteAll()
		{
			Data.Clear();
		}

		public static void Flush()
		{
			StringBuilder text = new StringBuilder();
			foreach (KeyValuePair<string, object> kv in Data)
			{
				string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
				string value = kv.Value is float ? ((float)kv.Value).ToString("R", CultureInfo.InvariantCulture) : kv.Value.ToString();
				text.Append(Escape(kv.Key)).Append('\t').Append(type).Append('\t').Append(Escape(value)).Append('\n');
			}
			File.WriteAllText(sPath, text.ToString());
		}

		static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		static string Unescape(string s)
		{
			StringBuilder result = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length)
				{
					c = s[++i];
					c = c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c;
				}
				result.Append(c);
			}
			return result.ToString();
		}
	}
}
