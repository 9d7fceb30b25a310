// Stand-in for the Unity engine: the immediate-mode GUI (GUI, GUILayout, GUIStyle, GUIContent, Font). Nothing is
// drawn: the texts drawn in the last OnGUI pass are kept in GUI.drawn, and a button reports a click when the host
// or a test pressed the button with that text (GUI.Click).
using System.Collections.Generic;

namespace UnityEngine
{
	public static class GUI
	{
		internal static readonly HashSet<string> clickedButtons = new HashSet<string>();
		static int drawingFrame = -1;

		// Texts drawn during the last frame's OnGUI calls.
		public static readonly List<string> drawn = new List<string>();

		// Presses the button with this text during the next OnGUI pass.
		public static void Click(string text)
		{
			clickedButtons.Add(text);
		}

		internal static void Draw(string text)
		{
			if (drawingFrame != Time.frameCount)
			{
				drawingFrame = Time.frameCount;
				drawn.Clear();
			}
			drawn.Add(text ?? "");
		}

		internal static bool Pressed(string text)
		{
			Draw(text);
			return clickedButtons.Remove(text ?? "");
		}

		public static bool Button(Rect position, string text) { return Pressed(text); }
		public static void Box(Rect position, string text) { Draw(text); }
	}

	public static class GUILayout
	{
		public static bool Button(string text) { return GUI.Pressed(text); }
		public static void Label(string text) { GUI.Draw(text); }
		public static void BeginArea(Rect screenRect) { }
		public static void EndArea() { }
		public static void BeginHorizontal() { }
		public static void EndHorizontal() { }
	}

	public class GUIContent
	{
		public string text;

		public GUIContent(string text)
		{
			this.text = text;
		}
	}

	public class Font : Object
	{
		public int fontSize = 16;
	}

	public class GUIStyle
	{
		public Font font;
		public int fontSize;

		// A plain measure: each character is about half the font size wide, one line is the size high.
		public Vector2 CalcSize(GUIContent content)
		{
			int size = fontSize > 0 ? fontSize : font != null ? font.fontSize : 13;
			int length = content == null || content.text == null ? 0 : content.text.Length;
			return new Vector2(length * size * 0.5f, size);
		}
	}
}
