using UnityEngine;

// A platform part of a room; FCombineUtility groups a room's parts by their type.
public class FPlatformEditor : MonoBehaviour
{
	public enum PartType
	{
		Floor,
		Wall,
		Ledge
	}

	public PartType Type;
}
