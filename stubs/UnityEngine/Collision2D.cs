// Stand-in for the Unity engine: Collision2D, what OnCollisionEnter2D/Stay2D/Exit2D receive: the other collider,
// and its body's object (or its own when it has no body) as gameObject.
namespace UnityEngine
{
	public class Collision2D
	{
		internal Collider2D otherCollider;
		internal Rigidbody2D otherBody;

		internal Collision2D(Collider2D other)
		{
			otherCollider = other;
			otherBody = other.attachedRigidbody;
		}

		public Collider2D collider
		{
			get { return otherCollider; }
		}

		public GameObject gameObject
		{
			get { return otherBody != null ? otherBody.gameObject : otherCollider.gameObject; }
		}
	}
}
