// Stand-in for NGUI's UILabel: holds the text the game sets.
using UnityEngine;

public class UILabel : MonoBehaviour
{
	public string text = "";
}
