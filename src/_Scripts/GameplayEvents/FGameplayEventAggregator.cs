/*
 * Watches a set of objects and sends a message once enough of them have died or been collected.
 * Start copies the non-null entries of Objects, records their count and subscribes to each one's
 * gameplay event handler, where Replace counts the same as a kill or collect. Each matching event
 * removes the object and rechecks progress; on reaching CompleteCount it sends RecipientMethod to
 * Recipient, or to this object when Recipient is unset, then disables itself so later events do
 * nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class FGameplayEventAggregator : MonoBehaviour
{
	public enum TriggerModes
	{
		Death,
		Collect,
	}

	public GameObject[] Objects;
	public GameObject Recipient;
	public string RecipientMethod;
	public TriggerModes TriggerMode;
	public int CompleteCount;

	protected List<GameObject> mObjects;
	protected int mOriginalCount;
	protected float mProgress;

	// Use this for initialization
	void Start()
	{
		mObjects = new List<GameObject>();
		for (int i = 0; i < Objects.Length; ++i)
		{
			if (Objects[i] != null)
			{
				mObjects.Add(Objects[i]);
			}
		}

		mOriginalCount = mObjects.Count;

		for (int i = 0; i < mObjects.Count; ++i)
		{
			switch (TriggerMode)
			{
			case TriggerModes.Death:
				FGameplayEventHandler deathHandler = FUtil.GetOrCreateGameplayEventHandler(mObjects[i]);
				if (deathHandler != null)
				{
					deathHandler.Kill += Killed;
					deathHandler.Replace += Killed;
				}
				break;
			case TriggerModes.Collect:
				FGameplayEventHandler collectHandler = FUtil.GetOrCreateGameplayEventHandler(mObjects[i]);
				if (collectHandler != null)
				{
					collectHandler.Collect += Collected;
					collectHandler.Replace += Collected;
				}
				break;
			}
		}

		mProgress = 0.0f;
	}
	
	// Update is called once per frame
	void Update()
	{
	}

	void CheckComplete()
	{
		if (!enabled)
		{
			return;
		}

		// Example: 5 objects and CompleteCount 3 give Progress 2/3 after two removals and fire on
		// the third; an object reported twice counts once, since Remove finds nothing the second
		// time.
		if (mOriginalCount - mObjects.Count >= CompleteCount)
		{
			if (Recipient != null)
			{
				Recipient.SendMessage(RecipientMethod);
			}
			else
			{
				gameObject.SendMessage(RecipientMethod);
			}

			enabled = false;
			mProgress = 1.0f;
		}
		else if (CompleteCount > 0)
		{
			mProgress = (float)(mOriginalCount - mObjects.Count) / CompleteCount;
		}
	}

	public void Killed(GameObject o)
	{
		if (TriggerMode != TriggerModes.Death)
			return;

		mObjects.Remove(o);
		CheckComplete();
	}

	public void Collected(GameObject o)
	{
		if (TriggerMode != TriggerModes.Collect)
			return;

		mObjects.Remove(o);
		CheckComplete();
	}

	public int Count { get { return mOriginalCount - mObjects.Count; } }
	public float Progress { get { return mProgress; } }
}
