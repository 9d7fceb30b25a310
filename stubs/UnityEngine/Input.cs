// Stand-in for the Unity engine: Input, fed by the host or a test (Input.SetKey, SetAxis, SetMouseButton,
// mousePosition, SetTouches). A key's down edge is worked out per frame, as Unity reports it.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase
	{
		Began,
		Moved,
		Ended
	}

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> heldLastFrame = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> heldThisFrame = new HashSet<KeyCode>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static readonly bool[] mouse = new bool[3];
		static readonly bool[] mouseThisFrame = new bool[3];
		static Touch[] touches = new Touch[0];

		public static Vector3 mousePosition;

		// ---- fed by the host or a test ----

		public static void SetKey(KeyCode key, bool down)
		{
			if (down) held.Add(key);
			else held.Remove(key);
		}

		public static void SetAxis(string axisName, float value)
		{
			axes[axisName] = value;
		}

		public static void SetMouseButton(int button, bool down)
		{
			mouse[button] = down;
		}

		public static void SetTouches(params Touch[] current)
		{
			touches = current ?? new Touch[0];
		}

		internal static void ResetInput()
		{
			held.Clear();
			heldLastFrame.Clear();
			heldThisFrame.Clear();
			axes.Clear();
			for (int i = 0; i < mouse.Length; i++) mouse[i] = mouseThisFrame[i] = false;
			touches = new Touch[0];
			mousePosition = Vector3.zero;
			GUI.clickedButtons.Clear();
		}

		internal static void BeginFrame()
		{
			heldLastFrame.Clear();
			heldLastFrame.UnionWith(heldThisFrame);
			heldThisFrame.Clear();
			heldThisFrame.UnionWith(held);
			for (int i = 0; i < mouse.Length; i++) mouseThisFrame[i] = mouse[i];
		}

		internal static void EndGUI()
		{
			GUI.clickedButtons.Clear();
		}

		// ---- read by scripts ----

		public static bool GetKey(KeyCode key) { return heldThisFrame.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return heldThisFrame.Contains(key) && !heldLastFrame.Contains(key); }

		public static bool GetMouseButton(int button) { return mouseThisFrame[button]; }

		// A set axis wins; otherwise Horizontal and Vertical follow the arrow and WASD keys.
		public static float GetAxis(string axisName)
		{
			float v;
			if (axes.TryGetValue(axisName, out v)) return v;
			// Unity's default Horizontal and Vertical axes ramp toward -1 or 1 through their
			// sensitivity and gravity settings; this stub gives -1, 0 or 1 at once, and 0 while
			// both sides are held.
			if (axisName == "Horizontal") return Pair(KeyCode.RightArrow, KeyCode.D) - Pair(KeyCode.LeftArrow, KeyCode.A);
			if (axisName == "Vertical") return Pair(KeyCode.UpArrow, KeyCode.W) - Pair(KeyCode.DownArrow, KeyCode.S);
			// An axis name that was never set gives 0 in this stub, unlike Unity, which throws an
			// ArgumentException for an axis that is not set up.
			return 0f;
		}

		static float Pair(KeyCode a, KeyCode b)
		{
			return GetKey(a) || GetKey(b) ? 1f : 0f;
		}

		public static int touchCount
		{
			get { return touches.Length; }
		}

		public static Touch GetTouch(int index)
		{
			return touches[index];
		}
	}

	public enum KeyCode
	{
		None = 0,
		Escape = 27,
		Space = 32,
		A = 97,
		C = 99,
		D = 100,
		G = 103,
		R = 114,
		S = 115,
		W = 119,
		X = 120,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276
	}
}
