/*
 * Moves its object from where it stands at Init to FinalPosition over FlightTime seconds: x and z
 * move linearly, while y follows a parabola whose top reaches MaxHeight. It can make the object's
 * FCollectable collectable during or at the end of the flight, hand it to AutoMagnetTarget on
 * landing, and then remove itself.
 */
using UnityEngine;

public class FParabolicMotion : MonoBehaviour
{
	public Vector3 FinalPosition;
	public float FlightTime = 1;
	public float MaxHeight;
	public float CollectableDelay;
	public GameObject AutoMagnetTarget;
	public bool DestroyWhenDone = true;
	public bool InitOnStart = true;

	protected Vector3 mStartPosition;
	protected float mA;
	protected float mB;
	/// <summary>
	/// A value below zero means idle: Update does nothing until Init sets it to 0.
	/// </summary>
	protected float mTime = -1;

	void Start()
	{
		if (InitOnStart)
		{
			Init();
		}
	}

	public void Init()
	{
		mStartPosition = transform.position;
		float top = Mathf.Max(mStartPosition.y, FinalPosition.y);
		// A MaxHeight above both ends is an absolute height; otherwise it is added to the higher
		// end.
		float height = (MaxHeight > top ? MaxHeight : top + MaxHeight) - mStartPosition.y;
		float rise = FinalPosition.y - mStartPosition.y;
		// y(t) = start + B t + A t^2 with y(1) = end and its top at height
		mA = -(2 * height - rise) - 2 * Mathf.Sqrt(height * (height - rise));
		mB = rise - mA;
		mTime = 0;
	}

	void Update()
	{
		if (mTime < 0)
		{
			return;
		}

		mTime += Time.deltaTime;
		float t = FlightTime > 0 ? Mathf.Clamp01(mTime / FlightTime) : 1;
		Vector3 position = Vector3.Lerp(mStartPosition, FinalPosition, t);
		position.y = mStartPosition.y + mB * t + mA * t * t;
		transform.position = position;

		FCollectable collectable = GetComponent<FCollectable>();
		if (collectable != null && (mTime >= CollectableDelay || (t >= 1 && collectable.MakeCollectableAtEndOfMotion)))
		{
			collectable.IsCollectable = true;
		}
		if (t < 1)
		{
			return;
		}

		mTime = -1;
		if (AutoMagnetTarget != null && collectable != null)
		{
			// the magnet takes it: the collector must not take it again
			collectable.IsCollectable = false;
			collectable.Collect(AutoMagnetTarget);
		}
		if (DestroyWhenDone)
		{
			Destroy(this);
		}
	}
}
