// Stand-in for UnityEngine's GameObject and Component: components, nested active state, Find, SendMessage.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions
	{
		RequireReceiver,
		DontRequireReceiver
	}

	public sealed class GameObject : Object
	{
		[NonSerialized] internal readonly List<Component> mComponents = new List<Component>();
		[NonSerialized] internal bool mActiveSelf = true;
		[NonSerialized] internal bool mIsAsset;
		[NonSerialized] internal bool mPersistent;
		public int layer;
		public string tag = "Untagged";

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			mObjectName = name;
			mIsAsset = Player.sAssetMode;
			Transform t = new Transform();
			t.mGameObject = this;
			mComponents.Add(t);
			if (!mIsAsset)
			{
				Player.sObjects.Add(this);
			}
		}

		public Transform transform { get { return (Transform)mComponents[0]; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return mActiveSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = transform; t != null; t = t.mParent)
				{
					if (!t.gameObject.mActiveSelf)
					{
						return false;
					}
				}
				return !mIsAsset && !mDestroyed;
			}
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }

		public void SetActive(bool value)
		{
			if (mActiveSelf == value)
			{
				return;
			}
			bool was = activeInHierarchy;
			mActiveSelf = value;
			if (was != activeInHierarchy)
			{
				if (value)
				{
					Player.Activated(this);
				}
				else
				{
					Player.Deactivated(this);
				}
			}
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (GetComponent(rc.m_Type0) == null)
				{
					AddComponent(rc.m_Type0);
				}
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			c.mGameObject = this;
			Serialization.FillDefaults(c);
			mComponents.Add(c);
			Player.Added(c);
			return c;
		}

		public T GetComponent<T>() where T : class
		{
			return GetComponent(typeof(T)) as T;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in mComponents)
			{
				if (type.IsInstanceOfType(c) && !c.mDestroyed)
				{
					return c;
				}
			}
			return null;
		}

		public T[] GetComponents<T>() where T : class
		{
			List<T> list = new List<T>();
			foreach (Component c in mComponents)
			{
				if (c is T && !c.mDestroyed)
				{
					list.Add(c as T);
				}
			}
			return list.ToArray();
		}

		public T GetComponentInChildren<T>() where T : class
		{
			T[] all = GetComponentsInChildren<T>();
			return all.Length > 0 ? all[0] : null;
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : class
		{
			List<T> list = new List<T>();
			Collect(transform, includeInactive, list);
			return list.ToArray();
		}

		static void Collect<T>(Transform t, bool includeInactive, List<T> list) where T : class
		{
			if (!includeInactive && !t.gameObject.activeInHierarchy && !t.gameObject.mIsAsset)
			{
				return;
			}
			list.AddRange(t.gameObject.GetComponents<T>());
			foreach (Transform child in t.mChildren)
			{
				Collect(child, includeInactive, list);
			}
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			int received = 0;
			if (activeInHierarchy)
			{
				foreach (Component c in mComponents.ToArray())
				{
					MethodInfo m = c.mDestroyed ? null : Player.FindMethod(c.GetType(), methodName);
					if (m != null)
					{
						ParameterInfo[] p = m.GetParameters();
						Player.Invoke(c, m, p.Length == 0 ? null : new object[] { value });
						received++;
					}
				}
			}
			if (received == 0 && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
		}

		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			foreach (Transform t in transform.mChildren.ToArray())
			{
				t.gameObject.BroadcastMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
			}
			SendMessage(methodName, value, options);
		}

		// By name, or by path from a root ("Parent/Child"); active objects only.
		public static GameObject Find(string name)
		{
			string[] parts = name.Trim('/').Split('/');
			foreach (GameObject go in Player.sObjects)
			{
				if (go.mDestroyed || !go.activeInHierarchy || go.name != parts[parts.Length - 1])
				{
					continue;
				}
				Transform t = go.transform;
				int i = parts.Length - 2;
				for (; i >= 0 && t.mParent != null && t.mParent.name == parts[i]; i--)
				{
					t = t.mParent;
				}
				if (i < 0 && (parts.Length == 1 || !name.StartsWith("/") || t.mParent == null))
				{
					return go;
				}
			}
			return null;
		}
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject mGameObject;

		public GameObject gameObject { get { return mGameObject; } }
		public Transform transform { get { return mGameObject.transform; } }
		public Renderer renderer { get { return mGameObject.renderer; } }
		public Collider collider { get { return mGameObject.collider; } }
		public Rigidbody rigidbody { get { return mGameObject.rigidbody; } }
		public Animation animation { get { return mGameObject.animation; } }
		public AudioSource audio { get { return mGameObject.audio; } }

		public override string name
		{
			get { return mGameObject.name; }
			set { mGameObject.name = value; }
		}

		public string tag
		{
			get { return mGameObject.tag; }
			set { mGameObject.tag = value; }
		}

		public T GetComponent<T>() where T : class { return mGameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() where T : class { return mGameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : class { return mGameObject.GetComponentsInChildren<T>(includeInactive); }

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			mGameObject.SendMessage(methodName, value, options);
		}

		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			mGameObject.BroadcastMessage(methodName, value, options);
		}
	}

	public class Behaviour : Component
	{
		[SerializeField] internal bool mEnabled = true;

		public bool enabled
		{
			get { return mEnabled; }
			set
			{
				if (mEnabled == value)
				{
					return;
				}
				mEnabled = value;
				if (mGameObject.activeInHierarchy && Player.IsAwake(this))
				{
					Player.Call(this, value ? "OnEnable" : "OnDisable");
				}
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(System.Collections.IEnumerator routine)
		{
			// This stub starts the routine even on an inactive object, whereas Unity refuses and
			// logs an error when the GameObject is inactive.
			Coroutine c = new Coroutine(this, routine);
			Player.sCoroutines.Add(c);
			c.Step();
			return c;
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in Player.sCoroutines)
			{
				if (c.mOwner == this)
				{
					c.mDone = true;
				}
			}
		}
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			T o = (T)Activator.CreateInstance(typeof(T), true);
			Serialization.FillDefaults(o);
			// Unity calls Awake on a new ScriptableObject before OnEnable, but this stub calls
			// only OnEnable.
			Player.Call(o, "OnEnable");
			return o;
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float mSeconds;

		public WaitForSeconds(float seconds)
		{
			mSeconds = seconds;
		}
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour mOwner;
		internal readonly System.Collections.IEnumerator mRoutine;
		internal bool mDone;
		internal float mWakeTime;
		internal object mWaitingOn;
		internal int mFrame;

		internal Coroutine(MonoBehaviour owner, System.Collections.IEnumerator routine)
		{
			mOwner = owner;
			mRoutine = routine;
		}

		internal bool Ready
		{
			get
			{
				if (mFrame == Time.frameCount)
				{
					return false;
				}
				Coroutine inner = mWaitingOn as Coroutine;
				if (inner != null)
				{
					return inner.mDone;
				}
				WWW www = mWaitingOn as WWW;
				if (www != null)
				{
					return www.isDone;
				}
				return Time.time >= mWakeTime;
			}
		}

		internal void Step()
		{
			mFrame = Time.frameCount;
			mWaitingOn = null;
			mWakeTime = 0;
			bool more;
			try
			{
				more = mRoutine.MoveNext();
			}
			catch (Exception e)
			{
				Player.LogException(e);
				more = false;
			}
			if (!more)
			{
				mDone = true;
				return;
			}
			object y = mRoutine.Current;
			WaitForSeconds wait = y as WaitForSeconds;
			if (wait != null)
			{
				mWakeTime = Time.time + wait.mSeconds;
			}
			mWaitingOn = y;
		}
	}
}
