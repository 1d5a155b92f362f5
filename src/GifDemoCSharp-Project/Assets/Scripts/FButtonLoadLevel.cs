using UnityEngine;

public class FButtonLoadLevel : MonoBehaviour
{
	public string LevelName = string.Empty;
	
	private void OnPress(bool isPressed) 
	{
		// Acts only on press-down while this component is enabled; releases are ignored.
		if (enabled == true && isPressed == true) {
			// Stored before loading starts, so the player data names this level first.
			FApp.CurrentPlayerData.LastLevelName = LevelName;
			FApp.LoadLevel(LevelName);
		}
	}
}
