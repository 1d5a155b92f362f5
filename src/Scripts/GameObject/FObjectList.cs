/*
 * Wraps a prefab reference given at construction and exposes it read-only.
 */
using UnityEngine;

public class FObjectList
{
	protected GameObject mPrefab;

	public FObjectList(GameObject prefab, bool keepActive, bool isKinematicRb, bool reparent)
	{
		mPrefab = prefab;
	}

	public GameObject Prefab
	{
		get
		{
			return mPrefab;
		}
	}
}
