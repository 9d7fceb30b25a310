// Stand-in for the Unity engine: Rigidbody2D. Each fixed step Physics2D moves a non-kinematic body: gravity times
// gravityScale and the forces added since the last step (over mass) change its velocity, the velocity moves its
// transform, its angular velocity turns it unless fixedAngle, and it is pushed out of solid colliders. A kinematic
// body moves only when a script moves it.
using System;

namespace UnityEngine
{
	public class Rigidbody2D : Component
	{
		[NonSerialized] public Vector2 velocity;
		// Degrees per second.
		[NonSerialized] public float angularVelocity;
		public float gravityScale = 1f;
		public bool isKinematic;
		public bool fixedAngle;
		public float mass = 1f;
		// Kept only: bodies turn about their pivot.
		public Vector2 centerOfMass;
		[NonSerialized] internal Vector2 force;

		// The body's angle in degrees about z.
		public float rotation
		{
			get { return transform.eulerAngles.z; }
			set { transform.rotation = Quaternion.AngleAxis(value - transform.eulerAngles.z, Vector3.forward) * transform.rotation; }
		}

		public void AddForce(Vector2 force)
		{
			this.force += force;
		}
	}
}
