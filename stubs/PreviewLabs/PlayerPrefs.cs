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
							switch (parts[1])
							{
								case "i": sData[parts[0]] = int.Parse(parts[2], CultureInfo.InvariantCulture); break;
								case "f": sData[parts[0]] = float.Parse(parts[2], CultureInfo.InvariantCulture); break;
								default: sData[parts[0]] = parts[2]; break;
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

		public static int GetInt(string key, int defaultValue)
		{
			return Get(key, defaultValue);
		}
		public static float GetFloat(string key, float defaultValue)
		{
			return Get(key, defaultValue);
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
				text.Append(kv.Key).Append('\t').Append(type).Append('\t').Append(value).Append('\n');
			}
			File.WriteAllText(sPath, text.ToString());
		}
	}
}
