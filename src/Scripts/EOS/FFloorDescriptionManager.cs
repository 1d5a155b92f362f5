/*
 * Loads a building layout from an XML resource: each element child of the root is a floor, and
 * each element child of a floor names a room prefab under Prefabs/Rooms. CreateFromXmlFile returns
 * a manager even when the file is missing or unreadable, so callers check RoomsLoaded. Width comes
 * from the floor with the most rooms, and GetRooms repeats the described floors for higher
 * indexes.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class FFloorDescriptionManager
{
	protected List<List<GameObject>> mFloors = new List<List<GameObject>>();
	protected float mFloorHeight = 12;
	protected float mRoomWidth = 24;
	protected int mMaxRooms;
	protected bool mRoomsLoaded;

	// true once the room prefabs are loaded
	public bool RoomsLoaded
	{
		get
		{
			return mRoomsLoaded;
		}
	}

	public float FloorHeight
	{
		get
		{
			return mFloorHeight;
		}
	}

	public float RoomWidth
	{
		get
		{
			return mRoomWidth;
		}
	}

	public int FloorCount
	{
		get
		{
			return mFloors.Count;
		}
	}

	// from the left end of the widest floor to its right end
	public float Width
	{
		get
		{
			return mMaxRooms * mRoomWidth;
		}
	}

	public static FFloorDescriptionManager CreateFromXmlFile(string filename)
	{
		FFloorDescriptionManager manager = new FFloorDescriptionManager();
		XmlElement root = FParse.LoadXmlFile(filename);
		if (root != null)
		{
			manager.LoadXml(root);
		}
		return manager;
	}

	public bool LoadXml(XmlElement root)
	{
		bool success = true;
		// Both attributes are optional and default to 12 and 24; a value that is present but
		// unreadable is set to 0 and fails the load, though the rest of the file is still read.
		if (root.HasAttribute("FloorHeight") && !FParse.TryFloat(root.GetAttribute("FloorHeight"), out mFloorHeight))
		{
			Debug.LogError("Bad FloorHeight in floors file.");
			success = false;
		}
		if (root.HasAttribute("RoomWidth") && !FParse.TryFloat(root.GetAttribute("RoomWidth"), out mRoomWidth))
		{
			Debug.LogError("Bad RoomWidth in floors file.");
			success = false;
		}

		foreach (XmlNode floorNode in root.ChildNodes)
		{
			if (floorNode.NodeType != XmlNodeType.Element)
			{
				continue;
			}

			List<GameObject> rooms = new List<GameObject>();
			foreach (XmlNode roomNode in floorNode.ChildNodes)
			{
				if (roomNode.NodeType != XmlNodeType.Element)
				{
					continue;
				}

				string prefabName = ((XmlElement)roomNode).GetAttribute("Prefab");
				GameObject prefab = Resources.Load("Prefabs/Rooms/" + prefabName) as GameObject;
				if (prefab == null)
				{
					// A missing prefab is skipped, so that floor gets one room fewer and the rooms
					// after it move up a place.
					Debug.LogError("Unknown room prefab on floor " + mFloors.Count + ": '" + prefabName + "'");
					success = false;
					continue;
				}
				rooms.Add(prefab);
			}
			mMaxRooms = Mathf.Max(mMaxRooms, rooms.Count);
			mFloors.Add(rooms);
		}

		// RoomsLoaded needs only one room somewhere, so it can be true even when a size or a
		// prefab was bad and LoadXml returned false.
		mRoomsLoaded = mMaxRooms > 0;
		if (!mRoomsLoaded)
		{
			Debug.LogError("The floors file has no rooms.");
		}
		return success && mRoomsLoaded;
	}

	// the rooms of a floor; past the last floor described they repeat
	public List<GameObject> GetRooms(int floor)
	{
		// E.g. with 3 floors described, floor 7 gets floor 1's rooms.
		return mFloors[floor % mFloors.Count];
	}
}
