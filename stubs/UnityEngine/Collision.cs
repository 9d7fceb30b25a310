// Stand-in for the Unity engine: Collision, what OnCollisionEnter/Stay/Exit receive: the other collider, and its
// body's object (or its own when it has no body) as gameObject and transform.
namespace UnityEngine
{
	public class Collision
	{
		internal Collider otherCollider;
		internal Rigidbody otherBody;

		internal Collision(Collider other)
		{
			otherCollider = other;
			otherBody = other.attachedRigidbody;
		}

		public GameObject gameObject
		{
			get { return otherBody != null ? otherBody.gameObject : otherCollider.gameObject; }
		}

		public Transform transform
		{
			get { return gameObject.transform; }
		}
	}
}
