/*
 * Each frame looks up the world floor for the object's height and stores its elevation as the
 * grounded height; when there is no world or no floor, the height is marked invalid but keeps its
 * last value.
 */
using UnityEngine;

public class FMobController : MonoBehaviour
{
	protected bool mGroundedHeightValid;
	protected Vector3 mGroundedNormal = Vector3.up;
	protected float mGroundedHeight;

	public bool GroundedHeightValid
	{
		get
		{
			return mGroundedHeightValid;
		}
	}

	public Vector3 GroundedNormal
	{
		get
		{
			return mGroundedNormal;
		}
	}

	public float GroundedHeight
	{
		get
		{
			return mGroundedHeight;
		}
	}

	void Update()
	{
		FFloor floor = FApp.World == null ? null : FApp.World.GetFloor(FApp.World.CalculateHeroFloor(transform.position.y));
		mGroundedHeightValid = floor != null;
		if (floor != null)
		{
			mGroundedHeight = floor.Elevation;
		}
	}
}
