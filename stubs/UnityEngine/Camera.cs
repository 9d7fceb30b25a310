// Stand-in for the Unity engine: Camera. Nothing is rendered. It keeps its settings and converts screen and
// viewport points to world space from its transform, orthographicSize (or fieldOfView for a perspective camera),
// its viewport rect and the Screen size. The aspect is the screen's, as Unity's default is. Camera.main is the
// first active, enabled camera tagged MainCamera.
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public bool orthographic;
		public float fieldOfView = 60f;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);

		public static Camera main
		{
			get
			{
				foreach (Object o in Host.LiveObjectsOfType(typeof(Camera)))
				{
					Camera c = (Camera)o;
					if (c.enabledFlag && c.CompareTag("MainCamera")) return c;
				}
				return null;
			}
		}

		public float aspect
		{
			get { return (float)Screen.width / Screen.height; }
		}

		// Half the height of the view at the given distance in front of the camera.
		float HalfHeight(float distance)
		{
			return orthographic ? orthographicSize : distance * (float)Math.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f);
		}

		Rect PixelRect()
		{
			float xMin = Mathf.Clamp01(rect.x), yMin = Mathf.Clamp01(rect.y);
			float xMax = Mathf.Clamp01(rect.x + rect.width), yMax = Mathf.Clamp01(rect.y + rect.height);
			return new Rect(xMin * Screen.width, yMin * Screen.height, (xMax - xMin) * Screen.width, (yMax - yMin) * Screen.height);
		}

		// x and y run from 0 to 1 across the camera's rect; z is the distance in front of the camera.
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float halfHeight = HalfHeight(position.z);
			Vector3 local = new Vector3((position.x * 2f - 1f) * halfHeight * aspect, (position.y * 2f - 1f) * halfHeight, position.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Rect pixels = PixelRect();
			return ViewportToWorldPoint(new Vector3((position.x - pixels.x) / pixels.width, (position.y - pixels.y) / pixels.height, position.z));
		}
	}
}
