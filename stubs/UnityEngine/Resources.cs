// Stand-in for the Unity engine: Resources.Load from src/Assets/Resources (view descriptors, text files, placeholders), TextAsset, ScriptableObject.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
namespace UnityEngine
{
	public static class Resources
	{
		internal static int building;
		internal static Dictionary<string, Object> cache = new Dictionary<string, Object>();
		static Dictionary<string, Type> types = new Dictionary<string, Type>();
		static readonly string[] textExts = { ".txt", ".json", ".bytes", ".csv", ".xml", "" };
		const int MaxDepth = 5;
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static Object Load(string path, Type systemTypeInstance)
		{
			string key = path + "|" + systemTypeInstance.FullName;
			if (!cache.TryGetValue(key, out Object o)) cache[key] = o = Build(path, systemTypeInstance);
			return o;
		}
		/// <summary>
		/// Nothing is unloaded here, and the cache keeps every loaded object until EngineHost.Reset
		/// clears it. Unity's call frees unreferenced assets and returns an AsyncOperation.
		/// </summary>
		public static void UnloadUnusedAssets() { }
		static Object Build(string path, Type type)
		{
			// Unity's resource paths are case-insensitive: a folder named in another case is the same folder
			string file = EngineHost.ResourcesRoot ?? ".";
			string[] parts = path.Split('/');
			for (int i = 0; i < parts.Length - 1; i++)
			{
				string dir = Path.Combine(file, parts[i]);
				if (!Directory.Exists(dir) && Directory.Exists(file)) dir = Array.Find(Directory.GetDirectories(file), d => string.Equals(Path.GetFileName(d), parts[i], StringComparison.OrdinalIgnoreCase)) ?? dir;
				file = dir;
			}
			file = Path.Combine(file, parts[parts.Length - 1]);
			bool textWanted = type == typeof(Object) || type == typeof(TextAsset);
			if (File.Exists(file + ".prefab") && type.IsAssignableFrom(typeof(GameObject))) return BuildView(File.ReadAllLines(file + ".prefab"), Path.GetFileName(path));
			foreach (string ext in textExts)
				if (textWanted && File.Exists(file + ext)) return new TextAsset(File.ReadAllBytes(file + ext)) { name = Path.GetFileName(path) };
			if (type == typeof(TextAsset)) return null;
			// For a path with no file, this stub gives an empty new GameObject when Object or
			// GameObject is asked for, and a blank instance of any other concrete type with a
			// parameterless constructor. Unity's Resources.Load returns null for a path it cannot
			// find.
			if (type == typeof(Object) || type == typeof(GameObject)) return BuildView(new string[0], Path.GetFileName(path));
			if (type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null) return null;
			var blank = (Object)Activator.CreateInstance(type);
			blank.name = Path.GetFileName(path);
			return blank;
		}
		/// <summary>
		/// A .prefab file here is a plain word list, not Unity's serialized asset. A lone word adds
		/// a component of that type, unless it starts with '#'. A line of several words is the spec
		/// for the field named by its first word. Each cache miss builds a fresh GameObject, with
		/// child objects made for its object fields.
		/// </summary>
		static GameObject BuildView(string[] lines, string name)
		{
			building++;
			try
			{
				var g = new GameObject(name);
				var specs = new Dictionary<string, string[]>();
				foreach (string raw in lines)
				{
					string[] w = raw.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
					if (w.Length > 1) specs[w[0]] = w[1..];
					else if (w.Length == 1 && !w[0].StartsWith("#"))
					{
						Type t = FindType(w[0]);
						if (t != null) g.AddComponent(t);
						else Console.WriteLine("Resources: no component type " + w[0] + " for " + name);
					}
				}
				foreach (Component c in g.components.ToArray()) Fill(c, g.transform, specs, 0);
				// "clips A B ...": the animation clips of the view's Animation components
				if (specs.TryGetValue("clips", out string[] clips))
					foreach (Animation a in g.GetComponentsInChildren<Animation>()) a.clips = Array.ConvertAll(clips, n => new AnimationClip { name = n });
				return g;
			}
			finally { building--; }
		}
		static Type FindType(string name)
		{
			if (types.TryGetValue(name, out Type found)) return found;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				if (a != typeof(Component).Assembly && Array.FindIndex(a.GetReferencedAssemblies(), r => r.Name == "Stubs") < 0) continue;
				Type[] all;
				try { all = a.GetTypes(); } catch (ReflectionTypeLoadException e) { all = e.Types; }
				foreach (Type t in all)
					if (t != null && (t.FullName == name || t.Name == name) && typeof(Component).IsAssignableFrom(t)) found = t;
			}
			if (found != null) types[name] = found;
			return found;
		}
		static void Fill(object target, Transform owner, Dictionary<string, string[]> specs, int depth)
		{
			if (depth >= MaxDepth) return;
			for (Type t = target.GetType(); t != null && t != typeof(object) && t.Namespace != "UnityEngine"; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
					// a field the descriptor lists is set from it even over the field's initial value, as the engine's saved data is
					// "Type.field" lines: that component type's field only (two views' fields of one name)
					string key = specs.ContainsKey(t.Name + "." + f.Name) ? t.Name + "." + f.Name : f.Name;
					bool listed = specs.TryGetValue(key, out string[] spec);
					// "field N" on a number field, "field NAME" on an enum field: its saved value
					if (listed && f.FieldType == typeof(int) && int.TryParse(spec[0], out int num)) { f.SetValue(target, num); continue; }
					if (listed && f.FieldType == typeof(float) && float.TryParse(spec[0], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float real)) { f.SetValue(target, real); continue; }
					if (listed && f.FieldType.IsEnum && Enum.TryParse(f.FieldType, spec[0], out object named)) { f.SetValue(target, named); continue; }
					if (f.GetValue(target) != null && !listed) continue;
					if (listed && spec[0] == "none") continue;
					int n = listed && int.TryParse(spec[0], out int len) ? len : 0;
					object v;
					if (f.FieldType.IsArray)
					{
						Type et = f.FieldType.GetElementType();
						Array a = Array.CreateInstance(et, n);
						for (int i = 0; i < n; i++) a.SetValue(Make(et, f.Name + "[" + i + "]", owner, specs, depth), i);
						v = a;
					}
					else if (Object.IsList(f.FieldType))
					{
						var l = (IList)Activator.CreateInstance(f.FieldType);
						Type et = f.FieldType.GetGenericArguments()[0];
						for (int i = 0; i < n; i++) l.Add(Make(et, f.Name + "[" + i + "]", owner, specs, depth));
						v = l;
					}
					else v = Make(f.FieldType, f.Name, owner, specs, depth, key);
					if (v != null) f.SetValue(target, v);
				}
		}
		// The owner's child of that name (a field's object placed earlier; a holder: at any depth), else a new one.
		static Transform Child(Transform owner, string name, bool deep = false)
		{
			foreach (Transform ch in owner.children) if (ch.gameObject.name == name) return ch;
			if (deep) foreach (Transform ch in owner.children) { Transform d = Find(ch, name); if (d != null) return d; }
			Transform t = new GameObject(name).transform;
			t.parent0 = owner; owner.children.Add(t);
			return t;
		}
		static Transform Find(Transform t, string name)
		{
			if (t.gameObject.name == name) return t;
			foreach (Transform ch in t.children) { Transform d = Find(ch, name); if (d != null) return d; }
			return null;
		}
		static Component Has(GameObject g, Type t) { return g.components.Find(c => t.IsInstanceOfType(c)); }
		static object Make(Type t, string name, Transform owner, Dictionary<string, string[]> specs, int depth, string key = null)
		{
			if (t == typeof(string)) return "";
			if (t == typeof(Object) && specs.ContainsKey(name)) t = typeof(GameObject); // a prefab the view refers to
			if (t == typeof(object) || t.IsValueType || t.IsAbstract || t.IsInterface || t.IsArray || t.ContainsGenericParameters) return null;
			if (t == typeof(GameObject) || t == typeof(Transform) || typeof(Component).IsAssignableFrom(t))
			{
				// descriptor words after the field's name: component Types on the field's child, "in Holder" (the child under a
				// holder child), "asset" (a prefab the field refers to, outside the scene), "off" (starts inactive); "field none" leaves the field unset
				specs.TryGetValue(key ?? name, out string[] spec);
				bool asset = false, off = false;
				List<Type> extras = new List<Type>();
				for (int i = 0; spec != null && i < spec.Length; i++)
					if (spec[i] == "asset") asset = true;
					else if (spec[i] == "off") off = true;
					else if (spec[i] == "in" && i + 1 < spec.Length) owner = Child(owner, spec[++i], true);
					else if (!int.TryParse(spec[i], out _) && FindType(spec[i]) != null) extras.Add(FindType(spec[i]));
				GameObject g = asset ? new GameObject(name) : Child(owner, name).gameObject;
				if (off) g.SetActive(false);
				foreach (Type extra in extras) if (extra != t) Fill(Has(g, extra) ?? g.AddComponent(extra), g.transform, specs, depth + 1);
				if (t == typeof(GameObject)) return g;
				if (t == typeof(Transform)) return g.transform;
				Component c = Has(g, t) ?? g.AddComponent(t);
				Fill(c, g.transform, specs, depth + 1);
				return c;
			}
			if (t.GetConstructor(Type.EmptyTypes) == null || typeof(Delegate).IsAssignableFrom(t)) return null;
			if (typeof(Object).IsAssignableFrom(t)) return Activator.CreateInstance(t);
			if (!t.IsDefined(typeof(SerializableAttribute), false) || t.IsGenericType) return null;
			object o = Activator.CreateInstance(t);
			Fill(o, owner, specs, depth + 1);
			return o;
		}
	}
	public class TextAsset : Object
	{
		public byte[] bytes { get; }
		public string text { get; }
		internal TextAsset(byte[] data)
		{
			bytes = data;
			text = new StreamReader(new MemoryStream(data), true).ReadToEnd();
		}
	}
	public class ScriptableObject : Object
	{
		/// <summary>
		/// Only the constructor runs here, a non-public one included. Unity's
		/// ScriptableObject.CreateInstance also calls Awake and OnEnable on the new instance.
		/// </summary>
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)Activator.CreateInstance(typeof(T), true); }
	}
}
