// Stand-in for the Unity engine: HingeJoint2D and its angle limits. The joint only keeps its settings; joints
// are not simulated (bodies inside another body's hierarchy move with it instead, see Physics2D).
namespace UnityEngine
{
	public class HingeJoint2D : Behaviour
	{
		public JointAngleLimits2D limits;
	}

	public struct JointAngleLimits2D
	{
		public float min;
		public float max;
	}
}
