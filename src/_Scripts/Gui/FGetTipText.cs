/*
 * Fills the assigned label with the next tip once at start, leaving it unchanged until rooms are
 * loaded.
 */
using UnityEngine;

public class FGetTipText : MonoBehaviour
{
	public UILabel Label;

	public void Start()
	{
		if (Label == null)
		{
			Debug.LogError("No label to put tip text into");
			return;
		}

		if (!FApp.RoomsLoaded)
		{
			return;
		}

		string tip = FTipManager.GetNextTip();
		Label.text = tip;
	}
}
