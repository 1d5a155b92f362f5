// Stand-in for Unity's player loop: what the engine does between the game's scripts. The host registers
// prefabs and scenes here and runs frames; the plug-in stand-ins queue "Java side" messages here.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Player
	{
		internal static readonly List<GameObject> sObjects = new List<GameObject>();
		internal static readonly List<Coroutine> sCoroutines = new List<Coroutine>();
		internal static readonly List<Object> sPendingDestroy = new List<Object>();
		internal static readonly Dictionary<string, Object> sPrefabs = new Dictionary<string, Object>();
		static readonly Dictionary<string, Action> sScenes = new Dictionary<string, Action>();
		static readonly HashSet<Component> sAwake = new HashSet<Component>();
		static readonly HashSet<Component> sStarted = new HashSet<Component>();
		static readonly List<Component> sDeferred = new List<Component>();
		static readonly List<string[]> sMessages = new List<string[]>();
		static readonly Dictionary<string, MethodInfo> sMethods = new Dictionary<string, MethodInfo>();
		internal static bool sAssetMode;
		static int sLoading;
		static string sPendingLevel;

		public static void RegisterPrefab(string path, Func<GameObject> build)
		{
			sAssetMode = true;
			try
			{
				sPrefabs[path] = build();
			}
			finally
			{
				sAssetMode = false;
			}
		}

		public static void RegisterScene(string name, Action build)
		{
			sScenes[name] = build;
		}

		// The Java side's UnitySendMessage: delivered at the start of the next frame.
		public static void UnitySendMessage(string objectName, string methodName, string message)
		{
			sMessages.Add(new string[] { objectName, methodName, message });
		}

		// Unity's LoadLevel: every root not kept with DontDestroyOnLoad goes, then the scene is built.
		public static void LoadScene(string name)
		{
			Action build;
			if (!sScenes.TryGetValue(name, out build))
			{
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			foreach (GameObject go in sObjects.ToArray())
			{
				if (go.transform.mParent == null && !go.mPersistent && !go.mDestroyed)
				{
					DestroyNow(go);
				}
			}
			Application.sLoadedLevelName = name;
			sLoading++;
			try
			{
				build();
			}
			finally
			{
				sLoading--;
			}
			if (sLoading == 0)
			{
				List<Component> deferred = new List<Component>(sDeferred);
				sDeferred.Clear();
				foreach (Component c in deferred)
				{
					if (!c.mDestroyed && c.gameObject.activeInHierarchy)
					{
						Wake(c);
					}
				}
				foreach (GameObject go in sObjects.ToArray())
				{
					if (go.activeInHierarchy)
					{
						// Every object gets level index 0 here, while Unity passes the loaded
						// level's build index.
						go.SendMessage("OnLevelWasLoaded", 0, SendMessageOptions.DontRequireReceiver);
					}
				}
			}
		}

		internal static void RequestLevel(string name)
		{
			sPendingLevel = name;
		}

		// One frame: Java messages, Start, Update, coroutines, LateUpdate, visibility, then destroys and level loads.
		public static void Frame()
		{
			Time.Advance();
			List<string[]> messages = new List<string[]>(sMessages);
			sMessages.Clear();
			foreach (string[] m in messages)
			{
				GameObject target = GameObject.Find(m[0]);
				if (target == null)
				{
					Debug.LogError("UnitySendMessage: object " + m[0] + " not found");
					continue;
				}
				target.SendMessage(m[1], m[2], SendMessageOptions.DontRequireReceiver);
			}
			RunStarts();
			CallAll("Update");
			// Physics and trigger messages come after Update and no FixedUpdate is called, unlike
			// Unity, which runs FixedUpdate and physics before Update.
			Physics.Step();
			foreach (Coroutine c in sCoroutines.ToArray())
			{
				if (!c.mDone && c.mOwner.mDestroyed)
				{
					c.mDone = true;
				}
				if (!c.mDone && c.Ready)
				{
					c.Step();
				}
			}
			sCoroutines.RemoveAll(c => c.mDone);
			CallAll("LateUpdate");
			Renderer.UpdateVisibility();
			while (sPendingDestroy.Count > 0)
			{
				Object o = sPendingDestroy[0];
				sPendingDestroy.RemoveAt(0);
				DestroyNow(o);
			}
			Input.sKeysDown.Clear();
			if (sPendingLevel != null)
			{
				string level = sPendingLevel;
				sPendingLevel = null;
				LoadScene(level);
			}
		}

		static void RunStarts()
		{
			bool any = true;
			while (any)
			{
				any = false;
				foreach (Component c in Live())
				{
					Behaviour b = c as Behaviour;
					if (b != null && b.mEnabled && sAwake.Contains(c) && !sStarted.Contains(c) && c.gameObject.activeInHierarchy)
					{
						sStarted.Add(c);
						any = true;
						object result = Call(c, "Start");
						System.Collections.IEnumerator routine = result as System.Collections.IEnumerator;
						if (routine != null && c is MonoBehaviour)
						{
							((MonoBehaviour)c).StartCoroutine(routine);
						}
					}
				}
			}
		}

		static List<Component> Live()
		{
			List<Component> list = new List<Component>();
			foreach (GameObject go in sObjects.ToArray())
			{
				if (!go.mDestroyed && go.activeInHierarchy)
				{
					list.AddRange(go.mComponents);
				}
			}
			return list;
		}

		static void CallAll(string method)
		{
			foreach (Component c in Live())
			{
				Behaviour b = c as Behaviour;
				if (b != null && b.mEnabled && !c.mDestroyed && sStarted.Contains(c) && c.gameObject.activeInHierarchy)
				{
					Call(c, method);
				}
			}
		}

		internal static bool IsAwake(Component c)
		{
			return sAwake.Contains(c);
		}

		internal static void Added(Component c)
		{
			if (!c.gameObject.activeInHierarchy)
			{
				return;
			}
			if (sLoading > 0)
			{
				sDeferred.Add(c);
				return;
			}
			Wake(c);
		}

		static void Wake(Component c)
		{
			if (!sAwake.Contains(c))
			{
				sAwake.Add(c);
				Call(c, "Awake");
			}
			Behaviour b = c as Behaviour;
			if (b != null && b.mEnabled && !c.mDestroyed && c.gameObject.activeInHierarchy)
			{
				Call(c, "OnEnable");
			}
		}

		static List<Component> Subtree(GameObject go)
		{
			List<Component> list = new List<Component>();
			AddSubtree(go.transform, list);
			return list;
		}

		static void AddSubtree(Transform t, List<Component> list)
		{
			if (!t.gameObject.mActiveSelf)
			{
				return;
			}
			list.AddRange(t.gameObject.mComponents);
			foreach (Transform child in t.mChildren.ToArray())
			{
				AddSubtree(child, list);
			}
		}

		internal static void Activated(GameObject go)
		{
			if (!go.activeInHierarchy)
			{
				return;
			}
			foreach (Component c in Subtree(go))
			{
				if (sLoading > 0)
				{
					sDeferred.Add(c);
				}
				else if (!c.mDestroyed && c.gameObject.activeInHierarchy)
				{
					Wake(c);
				}
			}
		}

		internal static void Deactivated(GameObject go)
		{
			bool wasActiveSelf = go.mActiveSelf;
			go.mActiveSelf = true;
			List<Component> list = Subtree(go);
			go.mActiveSelf = wasActiveSelf;
			foreach (Component c in list)
			{
				Behaviour b = c as Behaviour;
				if (b != null && b.mEnabled && sAwake.Contains(c))
				{
					Call(c, "OnDisable");
				}
				foreach (Coroutine co in sCoroutines)
				{
					if (co.mOwner == c)
					{
						co.mDone = true;
					}
				}
			}
		}

		internal static void DestroyNow(Object o)
		{
			if (o.mDestroyed)
			{
				return;
			}
			GameObject go = o as GameObject;
			if (go == null)
			{
				Component c = (Component)o;
				Behaviour b = c as Behaviour;
				if (b != null && b.mEnabled && sAwake.Contains(c) && c.gameObject.activeInHierarchy)
				{
					Call(c, "OnDisable");
				}
				if (sAwake.Contains(c))
				{
					Call(c, "OnDestroy");
				}
				Forget(c);
				c.gameObject.mComponents.Remove(c);
				return;
			}
			if (go.activeInHierarchy)
			{
				Deactivated(go);
			}
			foreach (Transform child in go.transform.mChildren.ToArray())
			{
				DestroyNow(child.gameObject);
			}
			foreach (Component c in go.mComponents.ToArray())
			{
				if (sAwake.Contains(c))
				{
					Call(c, "OnDestroy");
				}
				Forget(c);
			}
			if (go.transform.mParent != null)
			{
				go.transform.mParent.mChildren.Remove(go.transform);
			}
			go.mDestroyed = true;
			sObjects.Remove(go);
			Object.sAll.Remove(go);
		}

		static void Forget(Component c)
		{
			c.mDestroyed = true;
			sAwake.Remove(c);
			sStarted.Remove(c);
			Object.sAll.Remove(c);
			foreach (Coroutine co in sCoroutines)
			{
				if (co.mOwner == c)
				{
					co.mDone = true;
				}
			}
		}

		// The most derived method of that name taking at most one parameter, whatever its access.
		internal static MethodInfo FindMethod(Type type, string name)
		{
			string key = type.FullName + ":" + name;
			MethodInfo found;
			if (sMethods.TryGetValue(key, out found))
			{
				return found;
			}
			for (Type t = type; t != null && found == null && t != typeof(Object); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == name && m.GetParameters().Length <= 1 && (found == null || m.GetParameters().Length < found.GetParameters().Length))
					{
						found = m;
					}
				}
			}
			sMethods[key] = found;
			return found;
		}

		internal static object Call(object target, string name)
		{
			MethodInfo m = FindMethod(target.GetType(), name);
			if (m == null)
			{
				return null;
			}
			return Invoke(target, m, m.GetParameters().Length == 0 ? null : new object[] { null });
		}

		internal static object Invoke(object target, MethodInfo m, object[] args)
		{
			try
			{
				if (args != null && args[0] != null && !m.GetParameters()[0].ParameterType.IsInstanceOfType(args[0]))
				{
					args[0] = Convert.ChangeType(args[0], m.GetParameters()[0].ParameterType);
				}
				return m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				LogException(e.InnerException);
			}
			return null;
		}

		internal static void LogException(Exception e)
		{
			Console.WriteLine("Exception: " + e);
		}
	}
}
