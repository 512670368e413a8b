// Stand-in for Unity's UnityEngine.Collider, BoxCollider, CapsuleCollider, MeshCollider and Physics: colliders keep their shape settings and move nothing; a MeshCollider's own Raycast tests its mesh for real; Physics.Raycast hits nothing.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }

		/// <summary>The nearest hit of ray on this collider alone, within maxDistance.</summary>
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			if (!enabled || !CastRay(ray, out hitInfo, maxDistance)) return false;
			hitInfo.collider = this;
			return true;
		}

		internal virtual bool CastRay(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			return false;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; } = Vector3.zero;
		public Vector3 size { get; set; } = Vector3.one;
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center { get; set; } = Vector3.zero;
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh { get; set; }
		public bool convex { get; set; }

		/// <summary>Front faces of sharedMesh, placed by this object's transform.</summary>
		internal override bool CastRay(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			if (sharedMesh == null) return false;
			return sharedMesh.Raycast(transform.localToWorldMatrix, ray, out hitInfo, maxDistance);
		}
	}

	/// <summary>No physics world is simulated: there is nothing for a ray to hit.</summary>
	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit();
			return false;
		}
	}
}
