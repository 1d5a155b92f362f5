// Stand-in for NGUI's UIFont: a reference font the game points at a replacement font.
using UnityEngine;

public class UIFont : MonoBehaviour
{
	public UIFont replacement;
}
