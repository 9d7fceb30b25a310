// Stand-in for the Unity engine: 3D colliders. Boxes only carry a size and a centre in the object's space; their
// world bounds follow the transform. Physics casts rays against a box in the object's own space (so rotation and
// scale count) and tests contacts with the world bounds.
using System;

namespace UnityEngine
{
	public class Collider : Component, IEngineComponent
	{
		bool enabledFlag = true;
		public bool isTrigger;
		// Changes whenever the collider leaves the simulation (disabled, deactivated, destroyed), so a contact it
		// had ends without an exit message, as in Unity 4.
		[NonSerialized] internal int generation;

		public bool enabled
		{
			get { return enabledFlag; }
			set
			{
				if (enabledFlag == value) return;
				enabledFlag = value;
				if (!value) generation++;
			}
		}

		public virtual Bounds bounds
		{
			get { return new Bounds(transform.position, Vector3.zero); }
		}

		public Vector3 ClosestPointOnBounds(Vector3 position)
		{
			Bounds b = bounds;
			return Vector3.Min(Vector3.Max(position, b.min), b.max);
		}

		// The body the collider moves with: the nearest Rigidbody on its object or a parent.
		internal Rigidbody attachedRigidbody
		{
			get { return FindInParents<Rigidbody>(false); }
		}

		internal bool Live
		{
			get { return enabledFlag && Simulated; }
		}

		// Where the ray enters the collider; a ray that starts inside does not hit it (as Unity's 3D casts).
		internal virtual bool IntersectRay(Ray ray, out float distance)
		{
			distance = 0f;
			return false;
		}

		void IEngineComponent.OnActivated()
		{
		}

		void IEngineComponent.OnDeactivated()
		{
			generation++;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		public Vector3 center = Vector3.zero;

		// The axis-aligned box around the collider's eight corners in world space.
		public override Bounds bounds
		{
			get
			{
				Matrix4x4 m = transform.localToWorldMatrix;
				Vector3 e = size * 0.5f;
				Bounds b = new Bounds(m.MultiplyPoint3x4(center), Vector3.zero);
				for (int i = 0; i < 8; i++)
				{
					Vector3 corner = center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z);
					b.Encapsulate(m.MultiplyPoint3x4(corner));
				}
				return b;
			}
		}

		// Slab test in the box's own space. The ray's direction is a unit vector in world space and the map to
		// local space is affine, so the ray parameter stays the world distance.
		internal override bool IntersectRay(Ray ray, out float distance)
		{
			distance = 0f;
			Matrix4x4 m = transform.worldToLocalMatrix;
			Vector3 o = m.MultiplyPoint3x4(ray.origin) - center;
			Vector3 d = m.MultiplyVector(ray.direction);
			if (d == Vector3.zero) return false;
			double tNear = double.NegativeInfinity, tFar = double.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				double oi = i == 0 ? o.x : i == 1 ? o.y : o.z;
				double di = i == 0 ? d.x : i == 1 ? d.y : d.z;
				double ei = Math.Abs(i == 0 ? size.x : i == 1 ? size.y : size.z) * 0.5;
				if (Math.Abs(di) < 1e-12)
				{
					if (Math.Abs(oi) > ei) return false;
					continue;
				}
				double t1 = (-ei - oi) / di, t2 = (ei - oi) / di;
				tNear = Math.Max(tNear, Math.Min(t1, t2));
				tFar = Math.Min(tFar, Math.Max(t1, t2));
			}
			if (tNear > tFar || tNear < 0.0) return false;
			distance = (float)tNear;
			return true;
		}
	}
}
