// Stand-in for NGUI's UITexture: a widget drawing its material's texture in a colour.
using UnityEngine;

public class UITexture : MonoBehaviour
{
	public Color color = Color.white;
	[SerializeField] protected Material mMaterial;

	public Material material
	{
		get
		{
			if (mMaterial == null)
			{
				mMaterial = new Material();
			}
			return mMaterial;
		}
	}
}
