/*
 * Creates named game objects for code-built scenes. Add, Label and Sprite all go through Obj, then
 * add a component and set its text or sprite name.
 */
using UnityEngine;

// Small helpers for objects built in code, as the engine's scene and prefab files would hold them.
public static class Build
{
	public static GameObject Obj(string name, GameObject parent = null, bool active = true)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
		{
			go.transform.parent = parent.transform;
			// Assigning the parent keeps the new object's world position, so the local position is
			// reset to put it at the parent's origin.
			go.transform.localPosition = Vector3.zero;
		}
		go.SetActive(active);
		return go;
	}

	public static T Add<T>(GameObject parent, string name, bool active = true) where T : Component
	{
		GameObject go = Obj(name, parent, active);
		return go.AddComponent<T>();
	}

	public static UILabel Label(GameObject parent, string name, string text = "")
	{
		UILabel label = Add<UILabel>(parent, name);
		label.text = text;
		return label;
	}

	public static UISprite Sprite(GameObject parent, string name, string sprite = "")
	{
		UISprite s = Add<UISprite>(parent, name);
		s.spriteName = sprite;
		return s;
	}
}
