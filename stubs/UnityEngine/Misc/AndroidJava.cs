// Stand-in for the engine (UnityEngine): the Java bridge of the Android player. Nothing reaches Java: each call is
// recorded in AndroidJavaObject.Calls; an object asked for is a new AndroidJavaObject, any other answer its default.
using System.Collections.Generic;

namespace UnityEngine
{
	public delegate void AndroidJavaRunnable();

	public class AndroidJavaObject
	{
		// Host side: every construction ("<init>") and call, in order, with the class it was made on.
		public static readonly List<(string className, string member, object[] args)> Calls = new List<(string, string, object[])>();

		private readonly string _className;

		// Host side: the engine's reset clears the record.
		public static void Reset()
		{
			Calls.Clear();
		}

		public AndroidJavaObject(string className, params object[] args) : this(className)
		{
			Calls.Add((className, "<init>", args));
		}

		private protected AndroidJavaObject(string className)
		{
			_className = className;
		}

		public void Call(string methodName, params object[] args) => Record(methodName, args);

		public T Call<T>(string methodName, params object[] args) => Answer<T>(methodName, args);

		public T CallStatic<T>(string methodName, params object[] args) => Answer<T>(methodName, args);

		public T GetStatic<T>(string fieldName) => Answer<T>(fieldName, new object[0]);

		private void Record(string member, object[] args)
		{
			Calls.Add((_className, member, args));
		}

		private T Answer<T>(string member, object[] args)
		{
			Record(member, args);
			if (typeof(T) == typeof(AndroidJavaObject))
			{
				return (T)(object)new AndroidJavaObject(_className + "." + member);
			}
			return default;
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}
	}
}
