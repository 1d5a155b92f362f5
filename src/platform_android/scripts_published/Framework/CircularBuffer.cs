/*
 * Keeps the last capacity items in insertion order. mStart marks the oldest and mSize the count,
 * and enumeration walks from oldest to newest, wrapping around the array.
 */
using System.Collections;
using System.Collections.Generic;

public class CircularBuffer<T> : IEnumerable<T>
{
	protected T[] mItems;
	protected int mStart;
	protected int mSize;

	public CircularBuffer(int capacity, bool overwrite)
	{
		mItems = new T[capacity];
	}

	public int Size
	{
		get
		{
			return mSize;
		}
	}

	public void Put(T item)
	{
		if (mSize < mItems.Length)
		{
			// With capacity 3, start 1 and size 2, the next item goes to slot (1+2)%3 = 0.
			mItems[(mStart + mSize) % mItems.Length] = item;
			mSize++;
			return;
		}

		// full: the oldest goes
		mItems[mStart] = item;
		mStart = (mStart + 1) % mItems.Length;
	}

	public IEnumerator<T> GetEnumerator()
	{
		for (int i = 0; i < mSize; i++)
		{
			yield return mItems[(mStart + i) % mItems.Length];
		}
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}
}
