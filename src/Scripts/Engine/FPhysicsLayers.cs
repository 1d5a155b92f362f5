/*
 * Caches a single-bit mask for each Layers value; a layer numbered 3 would get 1 << 3 = 8. Init
 * must run before GetLayerMask, or every mask reads 0.
 */
using System;

public class FPhysicsLayers
{
	protected static int[] mMasks = new int[32];

	public static void Init()
	{
		foreach (Layers layer in Enum.GetValues(typeof(Layers)))
		{
			mMasks[(int)layer] = 1 << (int)layer;
		}
	}

	public static int GetLayerMask(Layers layer)
	{
		return mMasks[(int)layer];
	}
}
