using UnityEngine;
using B = Build;

// The news popup under the HUD, inactive until FHUD.TurnOnNewsPanel.
public static class NewsBuilder
{
	public static FNewsPanel Build(GameObject hudRoot)
	{
		FNewsPanel panel = B.Add<FNewsPanel>(hudRoot, "NewsPanel", false);
		B.Label(panel.gameObject, "Title", "News");
		panel.Text = B.Label(panel.gameObject, "Text");
		B.Label(B.Obj("ButtonClose", panel.gameObject), "Label", "Close");
		return panel;
	}
}
