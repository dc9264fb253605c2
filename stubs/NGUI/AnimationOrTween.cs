// Small replacement for NGUI's AnimationOrTween names, written from the callers in src/.

namespace AnimationOrTween
{
	/// <summary>
	/// Which way a window's tweens are played.
	/// </summary>

	public enum Direction
	{
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}
}
