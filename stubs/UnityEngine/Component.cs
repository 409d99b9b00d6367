// Stand-in for the Unity engine: Component, Behaviour, MonoBehaviour (coroutines, Invoke), Coroutine, WaitForSeconds.
using System;
using System.Collections;
namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject gameObject0;
		public GameObject gameObject { get { return gameObject0; } }
		public Transform transform { get { return gameObject0.transform; } }
		public override string name { get { return gameObject0.name; } set { gameObject0.name = value; } }
		public T GetComponent<T>() { return gameObject0.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return gameObject0.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return gameObject0.GetComponentsInChildren<T>(); }
		public Component[] GetComponentsInChildren(Type type) { return gameObject0.GetComponentsInChildren(type); }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
	}
	public class Behaviour : Component
	{
		internal bool enabled0 = true;
		public bool enabled
		{
			get { return enabled0; }
			set { if (enabled0 == value) return; enabled0 = value; if (this is MonoBehaviour m) EngineHost.RefreshOne(m); }
		}
	}
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, onEnabled, started;
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy)
			{
				// The notice goes to standard output here, while Unity reports it as an error in
				// its log; returning null matches Unity.
				Console.WriteLine("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { owner = this, routine = routine };
			EngineHost.coroutines.Add(co);
			EngineHost.Step(co);
			return co;
		}
		public void StopAllCoroutines() { EngineHost.coroutines.RemoveAll(c => c.owner == this && (c.done = true)); }
		public void Invoke(string methodName, float time) { EngineHost.invokes.Add((this, methodName, Time.time + time)); }
		/// <summary>
		/// Writes straight to standard output, where Unity sends the message to its log as
		/// Debug.Log does.
		/// </summary>
		public static void print(object message) { Console.WriteLine(message); }
	}
	public class YieldInstruction { }
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal object waitFor;
		internal int resumeFrame;
		internal bool done;
	}
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
}
