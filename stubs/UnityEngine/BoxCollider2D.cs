// Stand-in for the Unity engine: BoxCollider2D, a rectangle of the given size around center in the object's
// space; rotated, scaled and flipped with the object in the XY plane.
namespace UnityEngine
{
	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
		public Vector2 center = Vector2.zero;

		internal override Vector2[] WorldOutline()
		{
			Matrix4x4 m = transform.localToWorldMatrix;
			Vector2 e = size * 0.5f;
			return new Vector2[]
			{
				ToWorld(m, center + new Vector2(-e.x, -e.y)),
				ToWorld(m, center + new Vector2(e.x, -e.y)),
				ToWorld(m, center + new Vector2(e.x, e.y)),
				ToWorld(m, center + new Vector2(-e.x, e.y))
			};
		}
	}
}
