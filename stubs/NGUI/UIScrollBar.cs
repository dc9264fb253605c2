// Small replacement for NGUI's UIScrollBar, written from the callers in src/.
using UnityEngine;

/// <summary>
/// A bar whose filled size shows a share (the experience bar).
/// </summary>

public class UIScrollBar : MonoBehaviour
{
	float mSize = 1f;

	/// <summary>
	/// Size of the bar, 0 to 1.
	/// </summary>

	public float barSize { get { return mSize; } set { mSize = Mathf.Clamp(value, 0f, 1f); } }
}
