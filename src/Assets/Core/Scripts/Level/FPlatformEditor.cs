/*
 * Tags a level part as floor, wall or ledge; it holds only that type.
 */
using UnityEngine;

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
