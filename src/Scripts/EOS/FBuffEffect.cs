/*
 * Parses one buff effect from XML: a Type naming a Types member, a numeric Value and an optional
 * Floor flag.
 */
using System.Xml;
using UnityEngine;

public class FBuffEffect
{
	public enum Types
	{
		Speed,
		Discount,
	}

	protected Types mType;
	protected float mValue;
	protected bool mFloor;

	public Types Type
	{
		get
		{
			return mType;
		}
	}

	public float Value
	{
		get
		{
			return mValue;
		}
	}

	public bool Floor
	{
		get
		{
			return mFloor;
		}
	}

	public bool ParseEffectNode(XmlElement root)
	{
		if (!FUtil.EnumTryParse(root.GetAttribute("Type"), ref mType))
		{
			Debug.LogError("Invalid effect type: '" + root.GetAttribute("Type") + "'.");
			return false;
		}
		if (!FParse.TryFloat(root.GetAttribute("Value"), out mValue))
		{
			Debug.LogError("Effect '" + mType + "' has no valid Value.");
			return false;
		}
		// A missing or non-boolean Floor leaves the flag false instead of failing the effect.
		bool.TryParse(root.GetAttribute("Floor"), out mFloor);
		return true;
	}
}
