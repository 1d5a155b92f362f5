// Stand-in for NGUI's UIGrid: lays its active children out in a column, ordered by name.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public float cellHeight = 200f;

	public void Reposition()
	{
		List<Transform> cells = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform t = transform.GetChild(i);
			if (t.gameObject.activeSelf)
			{
				cells.Add(t);
			}
		}
		cells.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		for (int i = 0; i < cells.Count; i++)
		{
			cells[i].localPosition = new Vector3(0f, -i * cellHeight, cells[i].localPosition.z);
		}
	}
}
