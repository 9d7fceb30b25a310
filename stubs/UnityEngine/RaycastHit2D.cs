// Stand-in for the Unity engine: RaycastHit2D, what Physics2D.Linecast reports: the collider hit (null when
// nothing was) and the point where the line first meets it.
namespace UnityEngine
{
	public struct RaycastHit2D
	{
		internal Collider2D hitCollider;
		internal Vector2 hitPoint;

		public Collider2D collider
		{
			get { return hitCollider; }
		}

		public Vector2 point
		{
			get { return hitPoint; }
		}
	}
}
