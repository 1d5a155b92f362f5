/*
 * Drives the main camera after a focus object in a side-scrolling level with floors. Awake
 * registers the camera with FApp. On its first frame, Update reads the horizontal limits from the
 * elevator objects and scales the look-ahead offset to the screen's aspect ratio. Each frame then
 * goes to AnnounceUpdate while the game screen has an announcement, and otherwise to
 * FixedFloorUpdate. FixedFloorUpdate snaps to the target on the first pass; later it smooths the
 * orthographic size and the position, either on all axes together or with x following the focus
 * and y following the floor it is on. Both paths share the same SmoothDamp velocity fields and
 * clamp x to the elevator limits.
 */
using System;
using UnityEngine;

public class FCamera : MonoBehaviour
{
	public float HorizontalDamping = 5;
	
	public float FloorChangeDamping = 10;
	
	public float VerticalDamping = 5;
	
	public GameObject FocusObject = null;
	
	public Vector3 FocusOffset;
	
	public Vector3 FocusOffsetWide;
	
	public float AdjustedFocusOffsetX;
	
	public float OrthoSize = 7.2f;
	
	public float OrthoInDamping = 0.25f;
	
	public float OrthoOutDamping = 0.25f;
	
	protected Vector3 mSmoothDampVelocity = Vector3.zero;
	
	protected float mSmoothOrthoVelocity = 0.0f;

	/// <summary>
	/// Default limits of -1000 and 1000 stay in force when the elevator objects are not found.
	/// </summary>
	protected float mMinimumX = -1000f;
	
	protected float mMaximumX = 1000f;
	
	protected bool mInterpolateY = false;
	
	protected bool mInterpolateBoth = false;

	protected float mInterpolateBothDamping;
	
	/// <summary>
	/// Stays true until FixedFloorUpdate snaps the camera, so limits and offset are recomputed
	/// every frame until then, for example while an announcement runs.
	/// </summary>
	protected bool mFirstUpdate = false;
	
	protected Vector3 mScratchPoint;
	
	protected Vector3 mDesiredPosition;
	
	// ============================================================================================
	
	public bool InterpolateY 
	{
		get 
		{
			return mInterpolateY;
		}
		
		set 
		{
			mInterpolateY = value;
		}
	}
	
	// ============================================================================================
	
	private void Awake()
	{
		FApp.Init();
		
		FApp.Camera = this;
		mInterpolateY = false;
		mFirstUpdate = true;
	}
	
	// Update is called once per frame
	private void Update() 
	{						
		if (mFirstUpdate == true)
		{
			FindMinMaxX();
			CalculateAdjustedFocusOffset();
		}
		
        if (FApp.HUD != null && FApp.HUD.GameScreen != null && FApp.HUD.GameScreen.Announcement != null)
        {
			AnnounceUpdate();
		}
		else
		{
			FixedFloorUpdate();
		}
	}
	
	public void FindMinMaxX()
	{
		// Each limit is pulled inward by the elevator's CameraXOffset, so the camera stops short
		// of the elevator.
		GameObject go = GameObject.Find("ElevatorRight");
		if (go != null)
		{
			FElevator elevatorScript = go.GetComponent<FElevator>();
			float cameraXOffset = 0.0f;
			if (elevatorScript != null)
				cameraXOffset = elevatorScript.CameraXOffset;
			
			mMaximumX = go.transform.position.x - cameraXOffset;
		}
		
		go = GameObject.Find("ElevatorLeft");
		if (go != null)
		{
			FElevator elevatorScript = go.GetComponent<FElevator>();
			float cameraXOffset = 0.0f;
			if (elevatorScript != null)
				cameraXOffset = elevatorScript.CameraXOffset;
			
			mMinimumX = go.transform.position.x + cameraXOffset;
		}
	}
	
	public void CalculateAdjustedFocusOffset()
	{
		float smallScreenRatio = 4.0f / 3.0f;
		float largeScreenRatio = 1.775f;
		float currentScreenRatio = (float)Screen.width / Screen.height;
		// Maps a 4:3 screen to 0 and a 1.775 screen to 1, without clamping, then interpolates the
		// x offset between FocusOffset and FocusOffsetWide. For 16:10, the ratio is
		// (1.6-1.333)/(1.775-1.333), about 0.60, so offsets 2 and 3 give about 2.60.
		float ratioRatio = (currentScreenRatio - smallScreenRatio) / (largeScreenRatio - smallScreenRatio);
		float diffFocusOffsetX = FocusOffsetWide.x - FocusOffset.x;
		AdjustedFocusOffsetX = diffFocusOffsetX * ratioRatio + FocusOffset.x;
	}
	
	private Vector3 NearestPoint(Vector3 lineStart, Vector3 lineEnd, Vector3 point)
	{
		Vector3 lineDirection = Vector3.Normalize(lineEnd - lineStart);
		// lineDirection is normalized, so the divisor is 1 and the result is the projection onto
		// the infinite line through both points.
		float closestDistance = Vector3.Dot(point - lineStart, lineDirection) / Vector3.Dot(lineDirection, lineDirection);
		return lineStart + closestDistance * lineDirection;
	}
	
	private Vector3 NearestPointStrict(Vector3 lineStart, Vector3 lineEnd, Vector3 point)
	{
		Vector3 fullVector = lineEnd - lineStart;
		Vector3 lineDirection = Vector3.Normalize(fullVector);
		float closestDistance = Vector3.Dot(point - lineStart, lineDirection) / Vector3.Dot(lineDirection, lineDirection);
		// Clamps the projection to the segment's length, so the point returned lies between
		// lineStart and lineEnd.
		return lineStart + Mathf.Clamp(closestDistance, 0.0f, Vector3.Magnitude(fullVector)) * lineDirection;
	}
	
	public void TurnOnInterpolateBoth(float damping)
	{
		mInterpolateBoth = true;
		mInterpolateBothDamping = damping;
		// Resets the velocity so full-axis smoothing starts from rest and does not carry motion
		// from the previous mode.
		mSmoothDampVelocity = Vector3.zero;
	}
	
	public void TurnOffInterpolateBoth()
	{
		mInterpolateBoth = false;
	}
	
	private void FixedFloorUpdate()
	{
		if (FocusObject == null)
			return;
		
		if (FApp.World == null)
			return;
		
		float deltaTime = Time.deltaTime;
		
		// The desired position of the camera is usually just the focus's current
		// position plus the "focalPoint". This focalPoint positions the camera off to one side
		// of the focusObject, based on which direction the focus object is facing.
		mDesiredPosition = FocusObject.transform.position;
		// The side of the look-ahead follows the hero's facing even when the focus object is
		// something else.
		if (FApp.World.Hero.HorizontalDirection.x >= 0)
			mDesiredPosition.x += AdjustedFocusOffsetX;
		else
			mDesiredPosition.x -= AdjustedFocusOffsetX;
		mDesiredPosition.y += FocusOffset.y;
		mDesiredPosition.z += FocusOffset.z;
		
		if (mFirstUpdate == true)
		{
			//we want the camera to start right on top of the focus
			transform.position = mDesiredPosition;
			mFirstUpdate = false;
			
			Camera.mainCamera.orthographicSize = OrthoSize;
			return;
		}
		
		// first we transition the ortho
		float diff = (Camera.mainCamera.orthographicSize - OrthoSize);
		// The ortho size only changes when it differs by more than FUtil.Epsilon, with separate
		// damping for growing and shrinking.
		if (Mathf.Abs(diff) > FUtil.Epsilon)
		{
			if (diff < 0) 
			{
				// we're zooming OUT (so the camera will bring everything CLOSER)
				float newOrtho = Mathf.SmoothDamp(Camera.mainCamera.orthographicSize, OrthoSize, ref mSmoothOrthoVelocity, OrthoOutDamping, Mathf.Infinity, deltaTime);
				Camera.mainCamera.orthographicSize = newOrtho;
			}
			else
			{
				// we're zooming IN (so the camera will bring everything FARTHER AWAY)
				float newOrtho = Mathf.SmoothDamp(Camera.mainCamera.orthographicSize, OrthoSize, ref mSmoothOrthoVelocity, OrthoInDamping, Mathf.Infinity, deltaTime);
				Camera.mainCamera.orthographicSize = newOrtho;				
			}
		}
		
		if (mInterpolateBoth == true)
		{
			Vector3 newPosition = Vector3.SmoothDamp(transform.position, mDesiredPosition, ref mSmoothDampVelocity, 
			                                         mInterpolateBothDamping, Mathf.Infinity, deltaTime);

			if (newPosition.x < mMinimumX)
				newPosition.x = mMinimumX;
			else if (newPosition.x > mMaximumX)
				newPosition.x = mMaximumX;
			
			transform.position = newPosition;
		}
		else
		{
			// Damps only the x component of the shared velocity, so y keeps its own speed.
			float newPositionX = Mathf.SmoothDamp(transform.position.x, mDesiredPosition.x, 
			                                      ref mSmoothDampVelocity.x, HorizontalDamping, Mathf.Infinity, deltaTime);
			if (newPositionX < mMinimumX)
				newPositionX = mMinimumX;
			else if (newPositionX > mMaximumX)
				newPositionX = mMaximumX;
			
			float newPositionY = transform.position.y;
			
			if (InterpolateY == true)
			{
				newPositionY = Mathf.SmoothDamp(transform.position.y, mDesiredPosition.y, 
				                                ref mSmoothDampVelocity.y, VerticalDamping, Mathf.Infinity, deltaTime);
			}
			else
			{
				// When y is not followed freely, it aims at the focus's floor elevation plus the
				// offset. For the hero, its stored FloorID is used; for other objects the floor is
				// computed from their height.
				int floorId = -1;
				if (FocusObject == FApp.Hero.gameObject) {
					floorId = FApp.World.Hero.FloorID;
				}
				else {
					floorId = FApp.World.CalculateHeroFloor(FocusObject.transform.position.y);
				}

                if (floorId >= 0)
                {
                    FFloor floor = FApp.World.Floors[floorId];
					
					// Overwriting the desired y here means IsAtDesiredPosition compares against
					// the floor height, not the focus's own y.
					mDesiredPosition.y = floor.Elevation;
					mDesiredPosition.y += FocusOffset.y;
					
					newPositionY = Mathf.SmoothDamp(transform.position.y, mDesiredPosition.y, 
					                                ref mSmoothDampVelocity.y, FloorChangeDamping, Mathf.Infinity, deltaTime);
				}
				else
				{
					// With no valid floor, the camera heads toward the bare y offset, treated as a
					// world height.
					newPositionY = Mathf.SmoothDamp(transform.position.y, FocusOffset.y, 
					                                ref mSmoothDampVelocity.y, VerticalDamping, Mathf.Infinity, deltaTime);
				}
			}
			
			// z is set directly, without smoothing.
			transform.position = new Vector3(newPositionX, newPositionY, mDesiredPosition.z);
		}
	}
	
	protected void AnnounceUpdate()
	{
		if (FApp.HUD.GameScreen.Announcement == null)
			return;

		float deltaTime = Time.deltaTime;
		
		// Shares the velocity fields with FixedFloorUpdate, so the camera keeps its momentum when
		// the announcement ends.
		mScratchPoint = Vector3.SmoothDamp(transform.position, FApp.HUD.GameScreen.Announcement.CameraPosition, 
		                                    ref mSmoothDampVelocity, FApp.HUD.GameScreen.Announcement.PositionDamping, Mathf.Infinity, deltaTime);
		if (mScratchPoint.x < mMinimumX)
			mScratchPoint.x = mMinimumX;
		else if (mScratchPoint.x > mMaximumX)
			mScratchPoint.x = mMaximumX;
		transform.position = mScratchPoint;
		
		float newOrtho = Mathf.SmoothDamp(Camera.mainCamera.orthographicSize, FApp.HUD.GameScreen.Announcement.OrthoSize, 
		                                  ref mSmoothOrthoVelocity, FApp.HUD.GameScreen.Announcement.OrthoDamping, Mathf.Infinity, deltaTime);
		Camera.mainCamera.orthographicSize = newOrtho;
	}
	
	public bool IsAtDesiredPosition(float epsilon, bool evaluateZ=false)
	{
		// mDesiredPosition is updated only in FixedFloorUpdate, so during an announcement this
		// still measures against the last floor-following target. z is ignored unless asked for.
		Vector3 diffPoint = mDesiredPosition - transform.position;
		
		if (Mathf.Abs(diffPoint.x) > epsilon)
			return false;

		if (Mathf.Abs(diffPoint.y) > epsilon)
			return false;

		if (evaluateZ == true && Mathf.Abs(diffPoint.z) > epsilon)
			return false;
		
		return true;
	}
}
