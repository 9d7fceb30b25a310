// TEMPORARY: empty engine components that the core names; each moves to its own file when written.
namespace UnityEngine
{
	public class Renderer : Component { }
	public class AudioSource : Behaviour { }
	public class Camera : Behaviour { }
	public class Animation : Behaviour { }
	public class ParticleSystem : Component { }
	public class GUIText : Behaviour { }
}
