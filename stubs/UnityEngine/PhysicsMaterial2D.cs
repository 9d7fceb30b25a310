// Stand-in for the Unity engine: PhysicsMaterial2D, the surface of a 2D collider. Physics2D uses its friction
// (Unity's default 0.4) to slow a body sliding on a solid collider; bounce is not simulated.
namespace UnityEngine
{
	public class PhysicsMaterial2D : Object
	{
		public float friction = 0.4f;
	}
}
