/*
 * Each LateUpdate finds the ground under the object, by a downward raycast on the default layer
 * or, when a MobController is set, from the controller's grounded data. It places the blob shadow
 * there, plus its offset, at a fixed depth and tilts it toward the ground normal. The distance to
 * the ground sets the target scale and brightness, and SmoothDamp eases the shown values toward
 * those targets. When no ground is found, the distance is taken as MaxDistance.
 */
using UnityEngine;

public class FBlobShadowController: MonoBehaviour
{
	public FBlobShadow BlobShadow = null;
	public FMobController MobController = null;
	public float MaxDistance = 14;
	public float ScaleAtMax = 2;
	public float BrightnessCurveExponent = 1.7f;

	void LateUpdate()
	{
		const float duration = 0.2f;
		const float normalDuration = 0.1f;

		float currentDistance = 0;

		bool positionValid = false;
		Vector3 positionOfGround = Vector3.zero;
		if (MobController == null)
		{
			int layerMask = FPhysicsLayers.GetLayerMask(Layers.Default);
			RaycastHit hitInfo;
			Vector3 heroPos = transform.position;
			// Starting the ray 0.1 above the object lets it still hit ground the object is
			// touching.
			heroPos.y += 0.1f;
			positionValid = FUtil.RaycastWithoutTriggers(heroPos, Vector3.down,
				out hitInfo, MaxDistance, layerMask);

			if (positionValid)
			{
				mTargetNormal = hitInfo.normal;
				positionOfGround = hitInfo.point;
			}
		}
		else
		{
			positionValid = MobController.GroundedHeightValid;
			if (positionValid)
			{
				mTargetNormal = MobController.GroundedNormal;
				positionOfGround = gameObject.transform.position;
				positionOfGround.y = MobController.GroundedHeight;
			}
		}

		if (positionValid)
		{
			// Zeroing z keeps the normal in the XY plane.
			mTargetNormal.z = 0;
			Vector3 offset = BlobShadow.Offset;

			// A negative x scale mirrors the shadow, so the normal and offset are flipped in x to
			// match.
			bool shadowMirrored = BlobShadow.transform.lossyScale.x < 0;
			if (shadowMirrored)
			{
				mTargetNormal.x = -mTargetNormal.x;
				offset.x = -offset.x;
			}

			Vector3 pos = positionOfGround + offset;
			// Fixed depth of 1.95, whatever the object's own z.
			pos.z = 2.0f - 0.05f;
			BlobShadow.gameObject.transform.position = pos;
			currentDistance = Vector3.Distance(positionOfGround, transform.position);

			// Normalizes the normal, falling back to straight up when it is near zero length.
			float normalMagnitude = mTargetNormal.magnitude;
			if (normalMagnitude < 0.001f)
			{
				mTargetNormal = Vector3.up;
			}
			else
			{
				mTargetNormal /= normalMagnitude;
			}

			// When mirroring changes, the current normal snaps to the target so the tilt isn't
			// eased through the flip.
			if (shadowMirrored != mMirrored)
			{
				mCurrentNormal = mTargetNormal;
				mMirrored = shadowMirrored;
			}
		}
		else
		{
			currentDistance = MaxDistance;
		}

		// With MaxDistance 14, ScaleAtMax 2 and a distance of 7, the target brightness is 0.5 and
		// the target scale is 1.5.
		mTargetBrightness = currentDistance / MaxDistance;
		mTargetScale = 1 + (ScaleAtMax - 1) * (currentDistance / MaxDistance);

		mCurrentScale = Mathf.SmoothDamp(mCurrentScale, mTargetScale, ref mScaleVelocity, duration, float.PositiveInfinity, Time.deltaTime);

		// A rise of more than 0.1 is applied at once; smaller rises and all drops are eased.
		if (mTargetBrightness - mCurrentBrightness > 0.1f)
		{
			mCurrentBrightness = mTargetBrightness;
		}
		else
		{
			mCurrentBrightness = Mathf.SmoothDamp(mCurrentBrightness, mTargetBrightness, ref mBrightnessVelocity, duration, float.PositiveInfinity, Time.deltaTime);
		}
		mCurrentNormal = Vector3.SmoothDamp(mCurrentNormal, mTargetNormal, ref mNormalVelocity, normalDuration, float.PositiveInfinity, Time.deltaTime);

		BlobShadow.SetScale(mCurrentScale);
		// The exponent bends the curve: 0.5 to the power 1.7 gives about 0.31.
		BlobShadow.SetBrightness(Mathf.Pow(mCurrentBrightness, BrightnessCurveExponent));
		BlobShadow.SetUp(mCurrentNormal);
	}

	protected float mCurrentBrightness = 1;
	protected float mTargetBrightness = 0;
	protected float mBrightnessVelocity = 0;

	protected float mCurrentScale = 1;
	protected float mTargetScale = 0;
	protected float mScaleVelocity = 0;

	/// <summary>
	/// Starts at zero and eases toward the ground normal over the first frames.
	/// </summary>
	protected Vector3 mCurrentNormal = Vector3.zero;
	protected Vector3 mTargetNormal = Vector3.up;
	protected Vector3 mNormalVelocity = Vector3.zero;

	protected bool mMirrored = false;
}
