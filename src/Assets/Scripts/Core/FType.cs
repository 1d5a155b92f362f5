/*
 * Names a kind of game object and pairs it with a predicate test; a type without a test, such as
 * Unknown, matches no object.
 */
using System;
using UnityEngine;

public class FType
{
	public static readonly FType Unknown = new FType("Unknown", null);

	protected string mName;
	protected Predicate<GameObject> mTest;

	public FType(string name, Predicate<GameObject> test)
	{
		mName = name;
		mTest = test;
	}

	public string Name
	{
		get
		{
			return mName;
		}
	}

	public bool Test(GameObject obj)
	{
		return mTest != null && mTest(obj);
	}
}
