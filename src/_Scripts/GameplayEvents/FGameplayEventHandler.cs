/*
 * Raises collect, kill and replace notifications for a game object to its subscribed handlers, and
 * does nothing when none are subscribed.
 */
using UnityEngine;

public class FGameplayEventHandler : MonoBehaviour
{
	public delegate void EventHandler();
	public delegate void EventHandlerObject(GameObject o);

	public event EventHandlerObject Collect;
	public event EventHandlerObject Kill;
	public event EventHandlerObject Replace;

	public void OnCollect(GameObject o)
	{
		if (Collect != null)
		{
			Collect(o);
		}
	}

	public void OnKill(GameObject o)
	{
		if (Kill != null)
		{
			Kill(o);
		}
	}

	public void OnReplace(GameObject o)
	{
		if (Replace != null)
		{
			Replace(o);
		}
	}

	void Start()
	{
		FObjectManagerEventHandler oh = FObjectManager.GetEventHandler(gameObject);
		if (oh != null)
		{
			// Clearing subscribers when the object manager releases this object means handlers
			// attached before the release no longer fire after it; objects without a manager
			// handler keep theirs.
			oh.ReleaseObject += ClearHandlers;
		}
	}

	public void ClearHandlers()
	{
		Collect = null;
		Kill = null;
		Replace = null;
	}
}
