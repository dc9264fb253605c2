// Small replacement for NGUI's UISpriteAnimation, written from the callers in src/.
using UnityEngine;

/// <summary>
/// Plays the frames of a sprite in turn. There are no frames here (no art), so nothing moves.
/// </summary>

public class UISpriteAnimation : MonoBehaviour
{
	/// <summary>
	/// Starts again from the first frame; with no frames there is nothing to rewind.
	/// </summary>

	public void Reset ()
	{
	}
}
