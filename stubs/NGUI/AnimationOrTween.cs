// Stand-in for NGUI: the AnimationOrTween namespace, here only the direction a tween plays in.
namespace AnimationOrTween
{
	public enum Direction
	{
		Reverse = -1,
		Forward = 1
	}
}
