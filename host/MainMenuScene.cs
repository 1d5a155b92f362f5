using UnityEngine;

// The boot scene "MainMenu" (FAppInit, FObjectManager, the HUD with its screens) and the prefabs the boot needs.
public static class MainMenuScene
{
	public static void Register()
	{
		Player.RegisterPrefab("Prefabs/Misc/zzzzzzAudioHelper", () => Build.Obj("zzzzzzAudioHelper").AddComponent<FAudioHelper>().gameObject);
		Player.RegisterPrefab("Prefabs/Misc/AudioListener", () => Build.Obj("AudioListener").AddComponent<AudioListener>().gameObject.AddComponent<FAudioListener>().gameObject);
		foreach (string mode in new string[] { "", "SD/", "HD/", "HD2/" })
		{
			Player.RegisterPrefab("UI/" + mode + "GameAtlas", () => Build.Obj("GameAtlas").AddComponent<UIAtlas>().gameObject);
			Player.RegisterPrefab("UI/" + mode + "GameFont", () => Build.Obj("GameFont").AddComponent<UIFont>().gameObject);
		}
		LevelScene.RegisterPrefabs();
		Player.RegisterScene("MainMenu", BuildScene);
		Player.RegisterScene("testgenerate2", LevelScene.Build);
	}

	// The atlas selector picks the UI's atlas and font (assets "UI/GameAtlas", "UI/GameFont") for the screen width.
	// The persistent objects are made once; coming back to the main menu finds them in place.
	static void BuildScene()
	{
		FAtlasSelector atlas = Build.Obj("AtlasSelector").AddComponent<FAtlasSelector>();
		atlas.HDCutoffWidth = 480;
		atlas.ReferenceAtlasGame = ((GameObject)Resources.Load("UI/GameAtlas")).GetComponent<UIAtlas>();
		atlas.ReferenceFontGame = ((GameObject)Resources.Load("UI/GameFont")).GetComponent<UIFont>();
		atlas.GameSDAtlas = atlas.GameHDAtlas = atlas.GameHD2Atlas = "GameAtlas";
		atlas.GameSDFont = atlas.GameHDFont = atlas.GameHD2Font = "GameFont";
		if (FApp.HUD != null)
		{
			return;
		}
		Build.Obj("AppInit").AddComponent<FAppInit>();
		Build.Obj("ObjectManager").AddComponent<FObjectManager>();
		HudBuilder.Build();
	}
}
