/*
 * Marks an elevator at one end of the floors; FWorld positions the left and the right one.
 */
using UnityEngine;

public class FElevator : MonoBehaviour
{
	public float CameraXOffset = 10;
}
