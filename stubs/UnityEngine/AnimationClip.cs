// Stand-in for the Unity engine: AnimationClip, a placeholder that carries a name, a length in seconds and a wrap
// mode; it animates nothing. WrapMode (how time past the end of a clip is treated) shares the file.
namespace UnityEngine
{
	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Loop = 2,
		PingPong = 4,
		ClampForever = 8
	}

	public class AnimationClip : Object
	{
		float clipLength;

		public WrapMode wrapMode = WrapMode.Default;

		public AnimationClip()
		{
		}

		// A placeholder clip of the given length in seconds.
		public AnimationClip(string name, float length)
		{
			this.name = name;
			clipLength = length;
		}

		public float length
		{
			get { return clipLength; }
		}
	}
}
