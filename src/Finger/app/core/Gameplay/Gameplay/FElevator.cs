using UnityEngine;

// An end of the floors, where the hero rides up to the next floor; the camera stops CameraXOffset short of it.
public class FElevator : MonoBehaviour
{
	public float CameraXOffset = 10;
}
