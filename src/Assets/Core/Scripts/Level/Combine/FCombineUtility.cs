using UnityEngine;
using System.Collections.Generic;

public class FCombineUtility : MonoBehaviour
{
	void OnRoomInstantiated()
	{
		if (!FApp.RoomsLoaded)
		{
			return;
		}
		
		int numParts = System.Enum.GetNames(typeof(FPlatformEditor.PartType)).Length;
		List<GameObject>[] partList = new List<GameObject>[numParts];
		
		// gather up all the various types of platforms into a list for each type
		for (int i = 0; i < gameObject.transform.childCount; ++i)
		{
			GameObject partObject = gameObject.transform.GetChild(i).gameObject;
			FPlatformEditor part = partObject.GetComponent<FPlatformEditor>();
			if (part == null)
			{
				continue;
			}
			
			List<GameObject> objs = partList[(int)part.Type];
			if (objs == null)
			{
				objs = new List<GameObject>();
				partList[(int)part.Type] = objs;
			}
			
			objs.Add(partObject);
		}
		
		// for each type that we found, combine them into their own grouping
		for (int i = 0; i < numParts; ++i)
		{
			if (partList[i] == null || partList[i].Count <= 0)
			{
				continue;
			}
			
			string name = System.Enum.GetNames(typeof(FPlatformEditor.PartType))[i];
			
			GameObject group = new GameObject(name);
			group.transform.parent = gameObject.transform;
			
			foreach (GameObject obj in partList[i])
			{
				obj.transform.parent = group.transform;
			}
		}
	}
}
