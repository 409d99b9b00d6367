// Stand-in for the Unity engine: physics (raycasts hit nothing, but RaycastAll hits the object the host's touch is on, as the host has no geometry), colliders, collisions and NavMeshAgent (walks straight to its destination).
namespace UnityEngine
{
	public struct RaycastHit
	{
		public Vector3 point;
		public Transform transform;
	}
	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, Mathf.Infinity); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { hitInfo = default(RaycastHit); return false; }
		// the object under the host's touch (Input.SetMouse's), while it is active
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance)
		{
			GameObject on = Input.touchedObject;
			return on != null && on.activeInHierarchy ? new[] { new RaycastHit { point = on.transform.position, transform = on.transform } } : new RaycastHit[0];
		}
	}
	public class Collider : Component
	{
		public bool enabled = true, isTrigger;
	}
	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
	}
	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
	}
	public class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f, height = 2f;
	}
	public class CharacterController : Collider
	{
		public Vector3 center;
		public float radius = 0.5f, height = 2f;
	}
	public class Collision
	{
		public Collider collider;
	}
	public class NavMeshAgent : Behaviour
	{
		public float radius = 0.5f, height = 2f, speed = 3.5f, acceleration = 8f;
		public bool autoBraking = true, autoRepath = true, updatePosition = true, updateRotation = true, isStopped;
		public Vector3 velocity, destination;
		public bool SetDestination(Vector3 target) { destination = target; isStopped = false; return true; }
		public void Stop() { isStopped = true; }
		public void Resume() { isStopped = false; }
		// a frame of the agent: straight to its destination at its speed (no mesh, no obstacles)
		internal void Walk()
		{
			if (!enabled || isStopped || !updatePosition || speed <= 0f) return;
			Vector3 to = destination - transform.position;
			to.y = 0f;
			float step = speed * Time.deltaTime;
			if (to.magnitude <= step) { velocity = Vector3.zero; transform.position = new Vector3(destination.x, transform.position.y, destination.z); return; }
			velocity = to.normalized * speed;
			transform.position += velocity * Time.deltaTime;
			if (updateRotation) transform.rotation = Quaternion.LookRotation(to, Vector3.up);
		}
	}
}
