/*
 * Only carries editor-set camera position and orthographic size values, with a damping value for
 * each, for other code to read.
 */
using UnityEngine;

public class FAnnouncement : MonoBehaviour
{
	public Vector3 CameraPosition;
	public float PositionDamping = 0.5f;
	public float OrthoSize = 7.2f;
	public float OrthoDamping = 0.5f;
}
