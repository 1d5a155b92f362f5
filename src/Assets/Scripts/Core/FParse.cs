using System.Globalization;
using System.Xml;
using UnityEngine;

public class FParse
{
	public static bool TryInt(string text, out int value)
	{
		// Invariant culture, so "3.5" parses the same on every machine and "3,5" fails.
		return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
	}

	public static bool TryFloat(string text, out float value)
	{
		return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
	}

	// The root element of an XML TextAsset under Resources, or null (logged) when it is missing or bad.
	public static XmlElement LoadXmlFile(string filename)
	{
		// Only a missing asset or an XmlException gives null; other exceptions pass to the caller.
		TextAsset asset = Resources.Load(filename, typeof(TextAsset)) as TextAsset;
		if (asset == null)
		{
			Debug.LogError("Missing data file: " + filename);
			return null;
		}

		XmlDocument doc = new XmlDocument();
		try
		{
			doc.LoadXml(asset.text);
		}
		catch (XmlException ex)
		{
			Debug.LogError("Failed to parse " + filename + ": " + ex.Message);
			return null;
		}
		return doc.DocumentElement;
	}
}
