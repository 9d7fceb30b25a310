// Stand-in for the Unity engine: Rigidbody, a 3D body. Each fixed step Physics moves a non-kinematic body by its
// velocity, with gravity; nothing pushes it out of colliders. A kinematic body moves only when a script moves it.
using System;

namespace UnityEngine
{
	public class Rigidbody : Component
	{
		[NonSerialized] public Vector3 velocity;
		public bool isKinematic;
	}
}
