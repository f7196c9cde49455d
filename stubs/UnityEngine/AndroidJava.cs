// Stand-in for Unity's Java bridge (AndroidJavaObject, AndroidJavaClass, AndroidJNI), here the phone's analytics, ads and billing: every call is accepted and answers its type's default (null, 0, false), so nothing is ever shown or bought.
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject(string className, params object[] args) { }
		public void Call(string methodName, params object[] args) { }
		public T Call<T>(string methodName, params object[] args) => default(T);
		public void CallStatic(string methodName, params object[] args) { }
		public T CallStatic<T>(string methodName, params object[] args) => default(T);
		public T Get<T>(string fieldName) => default(T);
		public T GetStatic<T>(string fieldName) => default(T);
		public void Set<T>(string fieldName, T value) { }
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}

	public static class AndroidJNI
	{
		public static int AttachCurrentThread() => 0;
	}
}
