// Stand-in for UnityEngine.Object: names, the "destroyed equals null" rule, Instantiate (hierarchy clone with
// serialized fields copied and inner references remapped), Destroy at the end of the frame, DontDestroyOnLoad.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal static readonly List<Object> sAll = new List<Object>();
		internal static int sNextID = 1;

		[NonSerialized] internal bool mDestroyed;
		[NonSerialized] internal int mID;
		[NonSerialized] protected string mObjectName = string.Empty;

		public Object()
		{
			mID = sNextID++;
			sAll.Add(this);
		}

		public virtual string name
		{
			get { return mObjectName; }
			set { mObjectName = value; }
		}

		public static implicit operator bool(Object o)
		{
			return !ReferenceEquals(o, null) && !o.mDestroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = ReferenceEquals(a, null) || a.mDestroyed;
			bool bNull = ReferenceEquals(b, null) || b.mDestroyed;
			if (aNull || bNull)
			{
				return aNull && bNull;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object o)
		{
			return ReferenceEquals(this, o);
		}

		public override int GetHashCode()
		{
			return mID;
		}

		public override string ToString()
		{
			return name + " (" + GetType().Name + ")";
		}

		public static Object Instantiate(Object original)
		{
			if (original == null)
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject clone = CloneHierarchy(source, null, map);
			clone.name = source.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				if (pair.Key is Component && !(pair.Key is Transform))
				{
					Serialization.CopyFields(pair.Key, pair.Value, map);
				}
			}
			Player.Activated(clone);
			return map[original];
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object clone = Instantiate(original);
			Transform t = (clone as GameObject ?? ((Component)clone).gameObject).transform;
			t.position = position;
			t.rotation = rotation;
			return clone;
		}

		static GameObject CloneHierarchy(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject clone = new GameObject(source.name);
			clone.mActiveSelf = source.mActiveSelf;
			clone.layer = source.layer;
			clone.tag = source.tag;
			Transform st = source.transform;
			Transform ct = clone.transform;
			ct.mParent = parent;
			if (parent != null)
			{
				parent.mChildren.Add(ct);
			}
			ct.mLocalPosition = st.mLocalPosition;
			ct.mLocalRotation = st.mLocalRotation;
			ct.mLocalScale = st.mLocalScale;
			map[source] = clone;
			map[st] = ct;
			foreach (Component c in source.mComponents)
			{
				if (c is Transform)
				{
					continue;
				}
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.mGameObject = clone;
				clone.mComponents.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in st.mChildren)
			{
				CloneHierarchy(child.gameObject, ct, map);
			}
			return clone;
		}

		public static void Destroy(Object o)
		{
			if (o == null)
			{
				return;
			}
			if (o is GameObject || o is Component)
			{
				Player.sPendingDestroy.Add(o);
			}
			else
			{
				// Anything that is neither a GameObject nor a Component reads as destroyed at once
				// here, unlike Unity, which delays every Destroy until after the current Update
				// loop.
				o.mDestroyed = true;
				sAll.Remove(o);
			}
		}

		public static void DestroyImmediate(Object o)
		{
			if (o is GameObject || o is Component)
			{
				Player.DestroyNow(o);
			}
			else
			{
				Destroy(o);
			}
		}

		public static void DontDestroyOnLoad(Object o)
		{
			GameObject go = o as GameObject ?? (o as Component)?.gameObject;
			if (go != null)
			{
				go.transform.root.gameObject.mPersistent = true;
			}
		}
	}

	// Unity's serializer rules: public or [SerializeField] instance fields of serializable types.
	internal static class Serialization
	{
		static readonly Dictionary<Type, List<FieldInfo>> sFields = new Dictionary<Type, List<FieldInfo>>();

		internal static List<FieldInfo> Fields(Type type)
		{
			List<FieldInfo> list;
			if (sFields.TryGetValue(type, out list))
			{
				return list;
			}
			list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsNotSerialized && !f.IsInitOnly && Serializable(f.FieldType))
					{
						list.Add(f);
					}
				}
			}
			sFields[type] = list;
			return list;
		}

		static bool Serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
			{
				return true;
			}
			if (t.IsArray)
			{
				return Serializable(t.GetElementType());
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				return Serializable(t.GetGenericArguments()[0]);
			}
			if (t.IsValueType)
			{
				return t.Namespace == "UnityEngine" || t.IsDefined(typeof(SerializableAttribute), false);
			}
			return t.IsClass && !typeof(Delegate).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false);
		}

		// A serialized field never reads as null: "", empty array, new List, new [Serializable] instance.
		internal static void FillDefaults(object target)
		{
			foreach (FieldInfo f in Fields(target.GetType()))
			{
				if (f.GetValue(target) != null || typeof(Object).IsAssignableFrom(f.FieldType) || f.FieldType.IsValueType)
				{
					continue;
				}
				object value;
				if (f.FieldType == typeof(string))
				{
					value = string.Empty;
				}
				else if (f.FieldType.IsArray)
				{
					value = Array.CreateInstance(f.FieldType.GetElementType(), 0);
				}
				else
				{
					value = Activator.CreateInstance(f.FieldType);
					FillDefaults(value);
				}
				f.SetValue(target, value);
			}
		}

		internal static void CopyFields(object source, object target, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in Fields(source.GetType()))
			{
				f.SetValue(target, Copy(f.GetValue(source), f.FieldType, map));
			}
		}

		static object Copy(object value, Type type, Dictionary<Object, Object> map)
		{
			if (value == null || type.IsValueType || value is string)
			{
				return value;
			}
			Object o = value as Object;
			if (!ReferenceEquals(o, null))
			{
				Object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			if (type.IsArray)
			{
				Array a = (Array)value;
				Array copy = Array.CreateInstance(type.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
				{
					copy.SetValue(Copy(a.GetValue(i), type.GetElementType(), map), i);
				}
				return copy;
			}
			if (value is IList)
			{
				IList copy = (IList)Activator.CreateInstance(type);
				Type element = type.GetGenericArguments()[0];
				foreach (object item in (IList)value)
				{
					copy.Add(Copy(item, element, map));
				}
				return copy;
			}
			object instance = Activator.CreateInstance(type);
			CopyFields(value, instance, map);
			return instance;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public Type m_Type0;

		/// <summary>
		/// Only the one-type form exists in this stub; Unity's RequireComponent also has
		/// constructors taking two or three types.
		/// </summary>
		public RequireComponent(Type requiredComponent)
		{
			m_Type0 = requiredComponent;
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class ExecuteInEditMode : Attribute
	{
	}
}
