// TEMPORARY: empty engine components that the core names; each moves to its own file when written.
namespace UnityEngine
{
	public class Rigidbody2D : Component { }
	public class Rigidbody : Component { }
	public class Collider2D : Component { }
}
