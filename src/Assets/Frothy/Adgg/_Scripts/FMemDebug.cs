/*
 * Writes diagnostic memory dumps to the app log through FApp.Log: one lists every loaded texture
 * with a rough pixel-memory estimate, the other counts loaded objects per runtime type, sorted by
 * frequency.
 */
using UnityEngine;
using System.Collections.Generic;

public class FMemDebug
{
	public static void SetLogUsageTimer (float timeInSeconds, bool testFlightLog)
	{
	}

	public static void LogUsage (bool testFlightLog) {
	}

	public static uint GetMemUsage ()
	{
		return 0;
	}

	public static void SimMemoryWarning ()
	{
	}

	public static void DumpTextures ()
	{
		FApp.Log ("=================== TEXTURES ===========================================", false, false);
		// Resources.FindObjectsOfTypeAll also returns inactive and asset-only objects, so the dump
		// covers more than the visible scene.
		Texture2D[] all = Resources.FindObjectsOfTypeAll(typeof(Texture2D)) as Texture2D[];
		int total = 0;
		foreach (Texture2D tex in all) {
			FApp.Log ("   " + tex.width + "x" + tex.height + ": " + tex.name + " (openglID: " + tex.GetNativeTextureID() + ")", false, false);
			// The sum is in pixels, not bytes: a 1024x1024 texture adds 1,048,576.
			total += tex.width * tex.height;
		}
		// The estimate assumes 4 bytes per pixel. A total of 1,048,576 pixels logs about 4 MB.
		FApp.Log ("Total pixel count: " + total + " -- ~" + (total*4)/(1024f*1024f) + " MB if all uncompressed/no mips", false, false);
		FApp.Log ("==================================================================", false, false);
	}

	public static void DumpObjectCounts ()
	{
		FApp.Log ("=================== OBJECT COUNTS ===========================================", false, false);
		Object[] all = Resources.FindObjectsOfTypeAll(typeof(Object));
		Dictionary<string,int> lookup = new Dictionary<string, int>();
		foreach (Object o in all) {
			// Objects are grouped by their full runtime type name, so subclasses are counted apart
			// from their base types.
			string type = o.GetType().ToString();
			if (lookup.ContainsKey(type)) {
				lookup[type]++;
			}
			else {
				lookup[type] = 1;
			}
		}

		List<KeyValuePair<string,int>> pairs = new List<KeyValuePair<string, int>>(lookup);
		pairs.Sort(
			delegate(KeyValuePair<string, int> firstPair, KeyValuePair<string, int> nextPair){
				// Comparing the second pair's value to the first's gives descending order, so the
				// most common types are logged first.
				return nextPair.Value.CompareTo(firstPair.Value);
			}
		);

		foreach (KeyValuePair<string,int> pair in pairs) {
			FApp.Log ("   " + pair.Key + ": " + pair.Value, false, false);
		}
		FApp.Log ("==============================================================", false, false);
	}
}
