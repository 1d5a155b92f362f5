using UnityEngine;

// The boot scene "MainMenu" (FAppInit, FObjectManager, the HUD with its screens) and the prefabs the boot needs.
public static class MainMenuScene
{
	public static void Register()
	{
		Player.RegisterPrefab("Prefabs/Misc/zzzzzzAudioHelper", () => Build.Obj("zzzzzzAudioHelper").AddComponent<FAudioHelper>().gameObject);
		Player.RegisterPrefab("Prefabs/Misc/AudioListener", () => Build.Obj("AudioListener").AddComponent<AudioListener>().gameObject.AddComponent<FAudioListener>().gameObject);
		LevelScene.RegisterPrefabs();
		Player.RegisterScene("MainMenu", BuildScene);
		Player.RegisterScene("testgenerate2", LevelScene.Build);
	}

	// The persistent objects are made once; coming back to the main menu finds them in place.
	static void BuildScene()
	{
		if (FApp.HUD != null)
		{
			return;
		}
		Build.Obj("AppInit").AddComponent<FAppInit>();
		Build.Obj("ObjectManager").AddComponent<FObjectManager>();
		HudBuilder.Build();
	}
}
