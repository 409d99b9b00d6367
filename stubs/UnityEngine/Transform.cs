// Stand-in for the Unity engine: Transform (hierarchy; local and world position, rotation and scale).
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform parent0;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition = Vector3.zero, localScale = Vector3.one;
		public Quaternion localRotation = Quaternion.identity;
		public Transform parent
		{
			get { return parent0; }
			set
			{
				// No check stops a transform from becoming a child of its own descendant, which
				// Unity refuses with an error.
				if (value == parent0) return;
				Vector3 p = position, s = lossyScale; Quaternion r = rotation;
				parent0?.children.Remove(this);
				parent0 = value;
				value?.children.Add(this);
				position = p; rotation = r;
				Vector3 ps = value == null ? Vector3.one : value.lossyScale;
				localScale = new Vector3(Div(s.x, ps.x), Div(s.y, ps.y), Div(s.z, ps.z));
				EngineHost.Refresh(gameObject);
			}
		}
		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }
		public Vector3 position
		{
			get { return parent0 == null ? localPosition : parent0.TransformPoint(localPosition); }
			set { localPosition = parent0 == null ? value : parent0.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return parent0 == null ? localRotation : parent0.rotation * localRotation; }
			set { localRotation = parent0 == null ? value : Quaternion.Inverse(parent0.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale { get { return parent0 == null ? localScale : Vector3.Scale(parent0.lossyScale, localScale); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		internal Vector3 TransformPoint(Vector3 p)
		{
			Vector3 l = localRotation * Vector3.Scale(localScale, p) + localPosition;
			return parent0 == null ? l : parent0.TransformPoint(l);
		}
		internal Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 l = (parent0 == null ? p : parent0.InverseTransformPoint(p)) - localPosition;
			l = Quaternion.Inverse(localRotation) * l;
			return new Vector3(Div(l.x, localScale.x), Div(l.y, localScale.y), Div(l.z, localScale.z));
		}
		public void Rotate(Vector3 eulerAngles) { localRotation = localRotation * Quaternion.Euler(eulerAngles); }
		public void LookAt(Transform target) { LookAt(target.position); }
		public void LookAt(Vector3 worldPosition)
		{
			Vector3 d = worldPosition - position;
			if (d != Vector3.zero) rotation = Quaternion.LookRotation(d, Vector3.up);
		}
		/// <summary>
		/// Walks a copy of the child list, so reparenting inside a loop cannot skip a child, while
		/// Unity's enumerator reads the live list by index.
		/// </summary>
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
	}
}
