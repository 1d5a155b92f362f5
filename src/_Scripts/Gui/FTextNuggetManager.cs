/*
 * Groups text lines from an XML file under names, so one name can hold several texts in file
 * order. Each child element gives one Name and Text pair. GetNuggets returns the stored list
 * itself, not a copy, or a new empty list when the name is unknown.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class FTextNuggetManager
{
	protected Dictionary<string, List<string>> mNuggets = new Dictionary<string, List<string>>();

	public static FTextNuggetManager CreateFromXmlFile(string filename)
	{
		FTextNuggetManager manager = new FTextNuggetManager();
		XmlElement root = FParse.LoadXmlFile(filename);
		if (root != null)
		{
			manager.LoadXml(root);
		}
		return manager;
	}

	public bool LoadXml(XmlElement root)
	{
		bool success = true;
		foreach (XmlNode node in root.ChildNodes)
		{
			XmlElement e = node as XmlElement;
			if (e == null)
			{
				continue;
			}

			string name = e.GetAttribute("Name");
			string text = e.GetAttribute("Text");
			if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(text))
			{
				Debug.LogError("Text nugget needs a Name and a Text: '" + name + "'.");
				// A bad element makes the result false, but the remaining elements still load.
				success = false;
				continue;
			}

			List<string> texts;
			if (!mNuggets.TryGetValue(name, out texts))
			{
				texts = new List<string>();
				mNuggets.Add(name, texts);
			}
			texts.Add(text);
		}
		return success;
	}

	public List<string> GetNuggets(string name)
	{
		List<string> texts;
		if (!mNuggets.TryGetValue(name, out texts))
		{
			texts = new List<string>();
		}
		return texts;
	}
}
