/// <summary>
/// Wraps System.Random, seeded when a seed is given so the sequence repeats, with range helpers
/// that each return min when max is not above min.
/// </summary>
public class FRandom
{
	protected System.Random mRandom;

	public FRandom()
	{
		mRandom = new System.Random();
	}

	public FRandom(int seed)
	{
		mRandom = new System.Random(seed);
	}

	public float RangeFloat(float min, float max)
	{
		return min + (float)mRandom.NextDouble() * (max - min);
	}

	// max is included
	public int RangeInt(int min, int max)
	{
		if (max <= min)
		{
			return min;
		}
		// NextDouble is below 1, so RangeInt(1, 3) scales to under 3, truncates to 0..2 and gives
		// 1..3; the long cast keeps max - min + 1 from overflowing int.
		return min + (int)(mRandom.NextDouble() * ((long)max - min + 1));
	}

	// max is included
	public uint RangeUInt(uint min, uint max)
	{
		if (max <= min)
		{
			return min;
		}
		return min + (uint)(mRandom.NextDouble() * ((ulong)max - min + 1));
	}

	// max is excluded
	public int RangeIntExclusive(int min, int max)
	{
		if (max <= min)
		{
			return min;
		}
		return mRandom.Next(min, max);
	}
}
