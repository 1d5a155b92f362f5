/*
 * Keeps named lists of ascending bounds read from an XML file and turns an amount into a range
 * label for one of them. The lists are static, so Init clears and replaces all of them.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class FBucketer
{
	protected static Dictionary<string, int[]> mBuckets = new Dictionary<string, int[]>();

	public static void Init(string filename)
	{
		mBuckets.Clear();
		XmlElement root = FParse.LoadXmlFile(filename);
		if (root == null)
		{
			return;
		}

		foreach (XmlNode node in root.ChildNodes)
		{
			XmlElement e = node as XmlElement;
			if (e == null)
			{
				continue;
			}

			string[] parts = e.GetAttribute("Bounds").Split(',');
			int[] bounds = new int[parts.Length];
			for (int i = 0; i < parts.Length; i++)
			{
				if (!FParse.TryInt(parts[i].Trim(), out bounds[i]) || (i > 0 && bounds[i] <= bounds[i - 1]))
				{
					Debug.LogError("Bad bounds in bucket set: " + e.GetAttribute("Name"));
				}
			}
			mBuckets[e.GetAttribute("Name")] = bounds;
		}
	}

	public static string GetBucket(string name, int amount)
	{
		int[] bounds;
		if (!mBuckets.TryGetValue(name, out bounds))
		{
			Debug.LogError("Unknown bucket set: " + name);
			return amount.ToString();
		}

		int i = 0;
		// With bounds 0, 10, 20: amount 15 stops at i = 1 and gives 10-19, amount 25 reaches the
		// last bound and gives 20+, and an amount below 0 stays in the first range and gives 0-9.
		while (i + 1 < bounds.Length && amount >= bounds[i + 1])
		{
			i++;
		}
		if (i + 1 >= bounds.Length)
		{
			return bounds[i] + "+";
		}

		int top = bounds[i + 1] - 1;
		// Adjacent bounds such as 5 and 6 give the single value 5.
		if (top == bounds[i])
		{
			return top.ToString();
		}
		return bounds[i] + "-" + top;
	}
}
