// Stand-in for SmoothMoves (2D bone animation): UserTriggerEvent, what a BoneAnimation hands its user trigger
// delegates when a clip's time passes one of its user triggers. The callers read nothing from it, so it
// carries nothing.
namespace SmoothMoves
{
	public class UserTriggerEvent
	{
	}
}
