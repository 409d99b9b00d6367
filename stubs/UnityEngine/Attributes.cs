// Stand-in for the Unity engine: inspector attributes, and the UnityEngine.UI namespace that a file names in a using.
using System;
namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }
}
namespace UnityEngine.UI
{
	static class NamespaceMarker { }
}
