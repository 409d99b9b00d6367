// Stand-in for the Unity engine: the frame loop and object lifecycle that the host (example, tests) drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
namespace UnityEngine
{
	public static class EngineHost
	{
		public static string ResourcesRoot = FindResources();
		public static string DataPath = Path.Combine(Path.GetTempPath(), "unity-standin-data");
		public static float FixedStep = 1f / 30f;
		public static bool QuitRequested;
		internal static List<GameObject> live = new List<GameObject>();
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<(MonoBehaviour mb, string name, float time)> invokes = new List<(MonoBehaviour, string, float)>();
		internal static List<(Object obj, float time)> destroys = new List<(Object, float)>();
		static Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		static string FindResources()
		{
			for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
				if (Directory.Exists(Path.Combine(d.FullName, "src", "Assets", "Resources"))) return Path.Combine(d.FullName, "src", "Assets", "Resources");
			return null;
		}
		public static void Frame()
		{
			// Every frame lasts exactly FixedStep seconds here. deltaTime and time advance by that
			// step times timeScale, and unscaledTime and realtimeSinceStartup advance by the bare
			// step. Unity measures all of these from the wall clock instead.
			Time.deltaTime = FixedStep * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.unscaledTime += FixedStep;
			Time.realtimeSinceStartup += FixedStep;
			Time.frameCount++;
			RunStarts();
			foreach (MonoBehaviour m in behaviours.ToArray()) if (m.started && m.onEnabled) Call(m, "Update");
			foreach (GameObject g in live.ToArray())
				if (g.activeInHierarchy) foreach (Component c in g.components.ToArray()) if (c is NavMeshAgent agent) agent.Walk();
			foreach (Coroutine co in coroutines.ToArray()) if (!co.done && Ready(co)) Step(co);
			coroutines.RemoveAll(co => co.done);
			foreach (var inv in invokes.ToArray())
				if (inv.time <= Time.time && invokes.Remove(inv) && inv.mb != null) Call(inv.mb, inv.name);
			foreach (MonoBehaviour m in behaviours.ToArray()) if (m.started && m.onEnabled) Call(m, "LateUpdate");
			foreach (var d in destroys.ToArray())
				if (d.time <= Time.time && destroys.Remove(d)) DestroyNow(d.obj);
		}
		public static void Run(int frames) { for (int i = 0; i < frames && !QuitRequested; i++) Frame(); }
		/// <summary>
		/// Unlike quitting in Unity, which then destroys every object, this only raises
		/// QuitRequested, which makes Run stop. No OnDisable or OnDestroy is called, and nothing
		/// leaves the live lists.
		/// </summary>
		public static void Quit()
		{
			foreach (MonoBehaviour m in behaviours.ToArray()) if (m != null) Call(m, "OnApplicationQuit");
			QuitRequested = true;
		}
		public static void Reset()
		{
			foreach (GameObject g in live.ToArray()) if (g.transform.parent0 == null) DestroyNow(g);
			live.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); destroys.Clear();
			Time.deltaTime = Time.time = Time.unscaledTime = Time.realtimeSinceStartup = 0f;
			Time.frameCount = 0; Time.timeScale = 1f;
			Resources.cache.Clear();
			QuitRequested = false;
		}
		internal static bool IsCore(Type t)
		{
			return t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform) || t == typeof(Object);
		}
		static void RunStarts()
		{
			for (bool again = true; again; )
			{
				again = false;
				foreach (MonoBehaviour m in behaviours.ToArray())
					if (!m.started && m.onEnabled) { m.started = again = true; Call(m, "Start"); }
			}
		}
		internal static void Refresh(GameObject g)
		{
			if (!g.isLive) return;
			foreach (Component c in g.components.ToArray()) if (c is MonoBehaviour m) RefreshOne(m);
			foreach (Transform ch in g.transform.children.ToArray()) Refresh(ch.gameObject);
		}
		internal static void RefreshOne(MonoBehaviour m)
		{
			GameObject g = m.gameObject;
			if (!g.isLive || m.destroyed) return;
			bool active = g.activeInHierarchy;
			if (active && !m.awoken) { m.awoken = true; behaviours.Add(m); Call(m, "Awake"); }
			bool on = active && m.enabled0 && !m.destroyed && g.isLive;
			if (on && !m.onEnabled) { m.onEnabled = true; Call(m, "OnEnable"); }
			else if (!on && m.onEnabled) { m.onEnabled = false; Call(m, "OnDisable"); }
			if (!active) coroutines.RemoveAll(co => co.owner == m && (co.done = true));
		}
		internal static void DestroyNow(Object obj)
		{
			if (obj == null) return;
			if (obj is GameObject g)
			{
				foreach (Transform ch in g.transform.children.ToArray()) DestroyNow(ch.gameObject);
				foreach (Component c in g.components.ToArray()) if (!(c is Transform)) DestroyNow(c);
				g.transform.parent0?.children.Remove(g.transform);
				g.transform.parent0 = null;
				g.destroyed = g.transform.destroyed = true;
				live.Remove(g);
			}
			else if (obj is Transform) DestroyNow(((Transform)obj).gameObject);
			else if (obj is Component c)
			{
				if (c is MonoBehaviour m)
				{
					if (m.onEnabled) { m.onEnabled = false; Call(m, "OnDisable"); }
					if (m.awoken) Call(m, "OnDestroy");
					behaviours.Remove(m);
					coroutines.RemoveAll(co => co.owner == m && (co.done = true));
					invokes.RemoveAll(i => i.mb == m);
				}
				c.gameObject.components.Remove(c);
				c.destroyed = true;
			}
			else obj.destroyed = true;
		}
		static bool Ready(Coroutine co)
		{
			switch (co.waitFor)
			{
				case Coroutine inner: return inner.done;
				case float t: return Time.time >= t;
				default: return Time.frameCount >= co.resumeFrame;
			}
		}
		internal static void Step(Coroutine co)
		{
			while (true)
			{
				bool more;
				try { more = co.routine.MoveNext(); }
				catch (Exception e) { Log(e); more = false; }
				if (!more || co.done)
				{
					co.done = true;
					foreach (Coroutine c in coroutines.ToArray()) if (c.waitFor == co && !c.done) Step(c);
					return;
				}
				object y = co.routine.Current;
				co.resumeFrame = Time.frameCount + 1;
				if (y is WaitForSeconds w) co.waitFor = Time.time + w.seconds;
				else if (y is IEnumerator e) co.waitFor = co.owner.StartCoroutine(e);
				else co.waitFor = y as Coroutine;
				if (!(co.waitFor is Coroutine inner && inner.done)) return;
			}
		}
		static MethodInfo Find(Type type, string name, int args)
		{
			if (methods.TryGetValue((type, name, args), out MethodInfo mi)) return mi;
			for (Type t = type; mi == null && !IsCore(t); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length == args) { mi = m; break; }
			return methods[(type, name, args)] = mi;
		}
		internal static void Call(MonoBehaviour m, string name, object arg = null)
		{
			MethodInfo mi = Find(m.GetType(), name, 0) ?? Find(m.GetType(), name, 1);
			if (mi == null) return;
			try
			{
				object r = mi.Invoke(m, mi.GetParameters().Length == 0 ? null : new[] { arg });
				if (r is IEnumerator e) m.StartCoroutine(e);
			}
			catch (TargetInvocationException e) { Log(e.InnerException); }
		}
		static void Log(Exception e) { Console.WriteLine(e); }
	}
}
