/*
 * Marks a loot target with an offset and, when AllowedPrefabs is not empty, the prefab names it
 * accepts.
 */
using UnityEngine;

public class FLootTargetInfo : MonoBehaviour
{
	public string[] AllowedPrefabs;
	public Vector3 Offset;

	public bool HasRestrictions
	{
		get
		{
			return AllowedPrefabs.Length > 0;
		}
	}

	public bool IsAllowed(GameObject prefab)
	{
		return System.Array.IndexOf(AllowedPrefabs, prefab.name) >= 0;
	}

	public Vector3 GetOffset()
	{
		return Offset;
	}
}
