using UnityEngine;

// One floor of the level; its rooms are its children.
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
