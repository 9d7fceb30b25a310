// Stand-in for the Unity engine: Animator (Mecanim). Scripts only switch it on and off; it plays nothing.
namespace UnityEngine
{
	public class Animator : Behaviour
	{
	}
}
