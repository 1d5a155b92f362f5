/*
 * Marks a built floor; its elevation is its world height.
 */
using UnityEngine;

public class FFloor : MonoBehaviour
{
	public float Elevation
	{
		get
		{
			return transform.position.y;
		}
	}
}
