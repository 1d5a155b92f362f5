/*
 * Events that FObjectManager raises on an object and its children when created or released.
 */
using UnityEngine;

public class FObjectManagerEventHandler : MonoBehaviour {
	public delegate void EventHandler();
	public event EventHandler GetObject;
	public event EventHandler ReleaseObject;
	
	public void OnGetObject()
	{
		if (GetObject != null)
		{
			GetObject();
		}
	}
	
	public void OnReleaseObject()
	{
		if (ReleaseObject != null)
		{
			ReleaseObject();
		}
	}
}
