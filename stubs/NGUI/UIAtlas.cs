// Stand-in for NGUI's UIAtlas: a sprite atlas whose material comes from its replacement atlas when it has one.
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	public UIAtlas replacement;
	[SerializeField] protected Material mMaterial;

	public Material spriteMaterial
	{
		get
		{
			if (replacement != null)
			{
				return replacement.spriteMaterial;
			}
			if (mMaterial == null)
			{
				mMaterial = new Material();
			}
			return mMaterial;
		}
	}
}
