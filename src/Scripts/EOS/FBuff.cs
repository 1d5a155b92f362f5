/*
 * Reads a timed buff from an XML element: a required Name, a positive Duration and any number of
 * Effect children, each parsed by FBuffEffect.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class FBuff
{
	protected string mName;
	protected int mID;
	protected float mDuration;
	protected List<FBuffEffect> mEffects = new List<FBuffEffect>();

	public string Name
	{
		get
		{
			return mName;
		}
	}

	public int ID
	{
		get
		{
			return mID;
		}
		set
		{
			mID = value;
		}
	}

	// seconds
	public float Duration
	{
		get
		{
			return mDuration;
		}
	}

	public List<FBuffEffect> Effects
	{
		get
		{
			return mEffects;
		}
	}

	public bool LoadXml(XmlElement root)
	{
		mName = root.GetAttribute("Name");
		if (string.IsNullOrEmpty(mName))
		{
			Debug.LogError("Buff without a Name.");
			return false;
		}
		// The parse is culture-invariant, so "2.5" works in any locale; a missing, zero or
		// negative Duration fails the whole buff.
		if (!FParse.TryFloat(root.GetAttribute("Duration"), out mDuration) || mDuration <= 0)
		{
			Debug.LogError("Buff '" + mName + "' has no valid Duration.");
			return false;
		}

		foreach (XmlNode node in root.ChildNodes)
		{
			if (node.Name == "Effect")
			{
				FBuffEffect effect = new FBuffEffect();
				// An Effect that fails to parse is logged by FBuffEffect and left out, and the
				// buff still loads.
				if (effect.ParseEffectNode(node as XmlElement))
				{
					mEffects.Add(effect);
				}
			}
		}
		return true;
	}
}
