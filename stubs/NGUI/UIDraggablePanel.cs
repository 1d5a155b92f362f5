// Stand-in for NGUI's UIDraggablePanel: a scrolled panel that ResetPosition scrolls back to its start.
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
public class UIDraggablePanel : MonoBehaviour
{
	protected Vector3 mStart;

	void Awake()
	{
		mStart = transform.localPosition;
	}

	public void ResetPosition()
	{
		UIPanel panel = GetComponent<UIPanel>();
		Vector3 scrolled = transform.localPosition - mStart;
		transform.localPosition = mStart;
		panel.clipRange.x += scrolled.x;
		panel.clipRange.y += scrolled.y;
	}
}
