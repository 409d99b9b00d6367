// Stand-in for the Unity engine: the Android bridge classes (calls are recorded), Handheld and SystemInfo.
using System.Collections.Generic;
namespace UnityEngine
{
	public class AndroidJavaObject
	{
		public readonly string className;
		public readonly List<(string method, object[] args)> Calls = new List<(string, object[])>();
		public AndroidJavaObject(string className) { this.className = className; }
		public void Call(string methodName, params object[] args) { Calls.Add((methodName, args)); PelvoNoAndroid.Call(methodName, args); }
		/// <summary>
		/// Unity reads a static Java field here. This stub instead returns a new object named
		/// class.field when an AndroidJavaObject is asked for, and the default for any other type.
		/// </summary>
		public T GetStatic<T>(string fieldName)
		{
			return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(className + "." + fieldName) : default(T);
		}
	}
	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
	public enum AndroidActivityIndicatorStyle { DontShow = -1, Large = 0, Inversed = 1, Small = 2, InversedSmall = 3 }
	public static class Handheld
	{
		public static AndroidActivityIndicatorStyle activityIndicatorStyle = AndroidActivityIndicatorStyle.DontShow;
		public static int vibrations;
		public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle style) { activityIndicatorStyle = style; }
		public static void Vibrate() { vibrations++; }
	}
	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier = "standin-device-0001";
	}
}
