// Stand-in for the phone's Java side: every call is accepted, printed as "[java] Class.method(args)" and
// answered with the type's default (a Java object for AndroidJavaObject); Dispose has no Java reference to release.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		protected string mClassName;

		public AndroidJavaObject(string className, params object[] args)
		{
			mClassName = className;
		}

		protected T Answer<T>(string method, object[] args)
		{
			List<string> text = new List<string>();
			foreach (object a in args)
			{
				text.Add(a + string.Empty);
			}
			Console.WriteLine("[java] " + mClassName + "." + method + "(" + string.Join(", ", text) + ")");
			if (typeof(T) == typeof(AndroidJavaObject))
			{
				// Calls on this object print the method name as class, where Unity holds the Java
				// object's class.
				return (T)(object)new AndroidJavaObject(method);
			}
			return default(T);
		}

		public void Call(string method, params object[] args)
		{
			Answer<object>(method, args);
		}

		public T Call<T>(string method, params object[] args)
		{
			return Answer<T>(method, args);
		}

		public void CallStatic(string method, params object[] args)
		{
			Answer<object>(method, args);
		}

		public T CallStatic<T>(string method, params object[] args)
		{
			return Answer<T>(method, args);
		}

		public T GetStatic<T>(string field)
		{
			return Answer<T>(field, new object[0]);
		}

		public void Dispose()
		{
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}
	}
}
