// Stand-in for the Unity engine: cameras, renderers, materials, shaders, textures, lights, text meshes, lightmaps, Screen and layers.
using System;
using System.Collections.Generic;
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (GameObject g in EngineHost.live)
				{
					Camera c = g.activeInHierarchy ? g.GetComponent<Camera>() : null;
					if (c == null || !c.enabled) continue;
					if (g.CompareTag("MainCamera")) return c;
					// With no enabled camera tagged MainCamera this falls back to the first
					// enabled one, whereas Unity returns null.
					if (first == null) first = c;
				}
				return first;
			}
		}
		float Height(float z) { return 2f * z * Mathf.Sin(fieldOfView * Mathf.Deg2Rad / 2f) / Mathf.Cos(fieldOfView * Mathf.Deg2Rad / 2f); }
		float Aspect { get { return (float)Screen.width / Screen.height; } }
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float h = Height(p.z), w = h * Aspect;
			return h == 0f ? new Vector3(0.5f, 0.5f, p.z) : new Vector3(p.x / w + 0.5f, p.y / h + 0.5f, p.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float h = Height(position.z), w = h * Aspect;
			return transform.position + transform.rotation * new Vector3((position.x - 0.5f) * w, (position.y - 0.5f) * h, position.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(new Vector3(position.x / Screen.width, position.y / Screen.height, position.z)); }
		public Ray ScreenPointToRay(Vector3 position)
		{
			return new Ray(transform.position, ViewportToWorldPoint(new Vector3(position.x / Screen.width, position.y / Screen.height, 1f)) - transform.position);
		}
	}
	public class Shader : Object
	{
		/// <summary>
		/// Any name gives a new Shader, while Unity returns null for a shader it cannot find.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}
	public class Texture : Object { }
	public class Texture2D : Texture { }
	public class Material : Object
	{
		Dictionary<string, Color> colors = new Dictionary<string, Color>();
		public Shader shader;
		public Vector2 mainTextureScale = Vector2.one;
		public Material() { }
		public Material(Shader shader) { this.shader = shader; name = shader == null ? "" : shader.name; }
		public Color color { get { return colors.TryGetValue("_Color", out Color c) ? c : Color.white; } set { colors["_Color"] = value; } }
		public void SetColor(string propertyName, Color color) { colors[propertyName] = color; }
	}
	public class Renderer : Component
	{
		Material[] _materials;
		public int lightmapIndex = -1;
		/// <summary>
		/// A zero-size box at the object's position, not the world bounds of its geometry as in
		/// Unity.
		/// </summary>
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		public Material material
		{
			get { return materials[0]; }
			set { _materials = new[] { value }; }
		}
		public Material[] materials
		{
			get { return _materials ??= new[] { new Material { name = name } }; }
			set { _materials = value; }
		}
	}
	public enum SkinQuality { Auto, Bone1, Bone2, Bone4 }
	public class SkinnedMeshRenderer : Renderer
	{
		public SkinQuality quality;
	}
	public class LineRenderer : Renderer
	{
		public Vector3[] positions = new Vector3[0];
		public Color startColor = Color.white, endColor = Color.white;
		public float startWidth = 1f, endWidth = 1f;
		public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
		public void SetVertexCount(int count) { Array.Resize(ref positions, count); }
		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
	}
	public class Light : Behaviour
	{
		public float intensity = 1f;
	}
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
		public int fontSize;
		public float characterSize = 1f;
		public TextAnchor anchor;
	}
	public class LightmapData { }
	public static class LightmapSettings
	{
		public static LightmapData[] lightmaps = new LightmapData[0];
	}
	public static class SleepTimeout
	{
		public const int NeverSleep = -1, SystemSetting = -2;
	}
	public static class Screen
	{
		public static int width = 1280, height = 720;
		public static int sleepTimeout = SleepTimeout.SystemSetting;
	}
	public struct LayerMask
	{
		static readonly Dictionary<string, int> layers = new Dictionary<string, int> { { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 } };
		public static int NameToLayer(string layerName)
		{
			// An unknown name gets a new number here, while Unity returns -1 for a layer that is
			// not defined.
			if (!layers.TryGetValue(layerName, out int n)) layers[layerName] = n = layers.Count + 3;
			return n;
		}
	}
}
