/*
 * Loads named buff definitions from an XML text resource into a dictionary keyed by name, and
 * looks them up by name or numeric ID. CreateFromXmlFile reads the resource and passes its root
 * element to LoadXml, which builds one FBuff per child element and numbers the buffs it keeps.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml;

public class FBuffManager
{
    protected Dictionary<string, FBuff> mBuffs = new Dictionary<string, FBuff>();

    public FBuffManager()
    {

    }

    public static FBuffManager CreateFromXmlFile(string filename)
    {
        FBuffManager newBuffs = new FBuffManager();
        XmlDocument doc = new XmlDocument();
        doc.XmlResolver = null;
        // Any exception is logged and swallowed, including the one thrown when the resource is
        // missing and asset is null, so the caller still gets a manager, empty or partly filled,
        // and never null.
        try
        {
            TextAsset asset = Resources.Load(filename, typeof(TextAsset)) as TextAsset;

            doc.LoadXml(asset.text);

            XmlElement root = doc.DocumentElement;
			if (root == null)
			{
				Debug.LogError("Failed to parse Buffs file.");
			}
			else
			{
				newBuffs.LoadXml(root);
			}
		}
		catch
		{
			Debug.LogError("Failed during load of Buffs file.");
		}
		return newBuffs;
	}
	

	public bool LoadXml(XmlElement root)
	{
		mBuffs = new Dictionary<string, FBuff>();
		int count = 0;
		bool success = true;
		
		foreach (XmlNode node in root.ChildNodes)
		{
			if (node.NodeType != XmlNodeType.Element)
				continue;
			
			FBuff newBuff = new FBuff();
			bool retVal = newBuff.LoadXml(node as XmlElement);
			// A buff that fails to load makes the result false, but the loop goes on. For a
			// duplicate name the first entry is kept, the later one is only logged and takes no
			// ID, so IDs stay consecutive from 0.
			if (retVal == true)
			{
				if (mBuffs.ContainsKey(newBuff.Name))
				{
					Debug.LogError("Duplicate Buff name: " + newBuff.Name);
				}
				else
				{
					newBuff.ID = count;
					count++;
					mBuffs.Add(newBuff.Name, newBuff);
				}
			}
			else
			{
				success = false;
			}
		}
		
		return success;
	}
		
	public FBuff GetBuff(string name)
	{
		FBuff value = null;
		if (mBuffs.TryGetValue(name, out value) == true)
			return value;
		
		return null;
	}
	
	/// <summary>
	/// Scans every entry and returns null when no buff has that ID.
	/// </summary>
	public FBuff GetBuff(int id)
	{
		foreach (KeyValuePair<string, FBuff> pair in mBuffs)
		{
			if (pair.Value.ID == id)
			{
				return pair.Value;
			}
		}
		
		return null;
	}
}
