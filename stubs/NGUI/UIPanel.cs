// Stand-in for NGUI's UIPanel: holds the clipping rectangle the game adjusts.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	public Vector4 clipRange;
}
