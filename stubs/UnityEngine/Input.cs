// Stand-in for the Unity engine: Input, fed by the host (keys, mouse, touches); a press or release shows in the next frame.
using System.Collections.Generic;
namespace UnityEngine
{
	/// <summary>
	/// The numbers here differ from Unity's KeyCode values.
	/// </summary>
	public enum KeyCode { None, B, R, Escape, F1, F2, F3, F4, F5, F9, F10, F11 }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public struct Touch
	{
		public Vector2 position, deltaPosition;
		public TouchPhase phase;
	}
	public static class Input
	{
		static Dictionary<KeyCode, (bool down, int frame)> keys = new Dictionary<KeyCode, (bool, int)>();
		static (bool down, int frame) mouse;
		public static Vector3 mousePosition;
		public static Touch[] touches = new Touch[0];
		public static int touchCount { get { return touches.Length; } }
		public static Touch GetTouch(int index) { return touches[index]; }
		public static void SetKey(KeyCode key, bool down)
		{
			if (!keys.TryGetValue(key, out var k) || k.down != down) keys[key] = (down, Time.frameCount);
		}
		internal static GameObject touchedObject;
		// a press or release at position; on: the object the touch is on (Physics.RaycastAll hits it)
		public static void SetMouse(Vector3 position, bool down, GameObject on = null)
		{
			mousePosition = position;
			touchedObject = on;
			if (mouse.down != down) mouse = (down, Time.frameCount);
		}
		static bool Edge((bool down, int frame) s, bool down) { return s.down == down && s.frame + 1 == Time.frameCount; }
		public static bool GetKeyDown(KeyCode key) { return keys.TryGetValue(key, out var k) && Edge(k, true); }
		/// <summary>
		/// Buttons other than 0 always read as up, unlike Unity.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && mouse.down; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && Edge(mouse, true); }
		public static bool GetMouseButtonUp(int button) { return button == 0 && mouse.frame > 0 && Edge(mouse, false); }
	}
}
