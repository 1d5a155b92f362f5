using System;
using System.Collections;
using System.Collections.Generic;

// A fixed-capacity buffer, enumerated oldest first.  When full, Put drops the oldest item if overwrite is set.
public class CircularBuffer<T> : IEnumerable<T>
{
	protected T[] mItems;
	protected int mStart;
	protected int mSize;
	protected bool mOverwrite;

	public CircularBuffer(int capacity, bool overwrite)
	{
		mItems = new T[capacity];
		mOverwrite = overwrite;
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
			mItems[(mStart + mSize) % mItems.Length] = item;
			mSize++;
			return;
		}

		if (!mOverwrite)
		{
			throw new InvalidOperationException("CircularBuffer is full.");
		}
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
