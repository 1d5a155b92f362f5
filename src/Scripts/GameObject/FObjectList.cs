using UnityEngine;

// One pooled prefab of the object manager and how its objects are kept.
public class FObjectList
{
	protected GameObject mPrefab;
	protected bool mKeepActive;
	protected bool mIsKinematicRb;
	protected bool mReparent;

	public FObjectList(GameObject prefab, bool keepActive, bool isKinematicRb, bool reparent)
	{
		mPrefab = prefab;
		mKeepActive = keepActive;
		mIsKinematicRb = isKinematicRb;
		mReparent = reparent;
	}

	public GameObject Prefab
	{
		get
		{
			return mPrefab;
		}
	}
}
