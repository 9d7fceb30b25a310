// Stand-in for the Unity engine: AndroidJavaClass, a handle on a Java class (for its static fields). See
// AndroidJavaObject: com.unity3d.player.UnityPlayer's currentActivity is the stand-in activity.
namespace UnityEngine
{
	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}
	}
}
