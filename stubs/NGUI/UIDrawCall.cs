// Stand-in for NGUI: UIDrawCall, here only the holder of the panel clipping modes. Nothing is drawn, so there are
// no draw calls.
public static class UIDrawCall
{
	public enum Clipping
	{
		None,
		SoftClip,
		ConstrainButDontClip
	}
}
