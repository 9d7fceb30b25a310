// Stand-in for the Unity engine: the asset types scripts hold (AudioClip, Sprite, Texture, Texture2D, Material,
// Shader). They are placeholders carrying just the values scripts read; nothing is rendered or heard.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		float clipLength;

		public AudioClip()
		{
		}

		// A placeholder clip of the given length in seconds.
		public AudioClip(string name, float length)
		{
			this.name = name;
			clipLength = length;
		}

		public float length
		{
			get { return clipLength; }
		}
	}

	public class Texture : Object
	{
	}

	public class Texture2D : Texture
	{
	}

	public class Sprite : Object
	{
		Rect spriteRect = new Rect(0f, 0f, 64f, 64f);
		float pixelsPerUnit = 100f;

		public Sprite()
		{
		}

		// A placeholder sprite of the given size in pixels (100 pixels to a unit, pivot in the centre).
		public Sprite(string name, float width, float height)
		{
			this.name = name;
			spriteRect = new Rect(0f, 0f, width, height);
		}

		public Rect rect
		{
			get { return spriteRect; }
		}

		public Bounds bounds
		{
			get { return new Bounds(Vector3.zero, new Vector3(spriteRect.width / pixelsPerUnit, spriteRect.height / pixelsPerUnit, 0.2f)); }
		}
	}

	public class Shader : Object
	{
		public static Shader Find(string name)
		{
			Shader s = new Shader();
			s.name = name;
			return s;
		}
	}

	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

		public Shader shader;
		public Texture mainTexture;

		public Material(Shader shader)
		{
			this.shader = shader;
			color = Color.white;
		}

		public Material(Material source)
		{
			shader = source.shader;
			mainTexture = source.mainTexture;
			name = source.name;
			foreach (KeyValuePair<string, Color> kv in source.colors) colors[kv.Key] = kv.Value;
		}

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public void SetColor(string propertyName, Color value)
		{
			colors[propertyName] = value;
		}

		public Color GetColor(string propertyName)
		{
			Color c;
			return colors.TryGetValue(propertyName, out c) ? c : Color.white;
		}
	}
}
