// Stand-in for the Unity engine: RaycastHit, what Physics.Raycast reports: the collider hit, and as transform its
// body's transform (or its own when it has no body).
namespace UnityEngine
{
	public struct RaycastHit
	{
		internal Collider hitCollider;
		internal float hitDistance;

		public Collider collider
		{
			get { return hitCollider; }
		}

		public Transform transform
		{
			get
			{
				if (hitCollider == null) return null;
				Rigidbody body = hitCollider.attachedRigidbody;
				return body != null ? body.transform : hitCollider.transform;
			}
		}
	}
}
