// Small replacement for NGUI's UILabel, written from the callers in src/ (with this project's
// cacheText member).
using UnityEngine;

/// <summary>
/// A line of text. The text is only kept; nothing is drawn.
/// </summary>

public class UILabel : UIWidget
{
	[SerializeField] string mText = "";
	[SerializeField] string mCacheText = null;
	int mLineWidth = 0;

	/// <summary>
	/// The label's text.
	/// </summary>

	public string text
	{
		get
		{
			return mText;
		}
		set
		{
			if (value == null) value = "";

			// The first text a label gets is the one it was set up with; it is kept as the template.
			if (mCacheText == null && value.Length > 0) mCacheText = value;
			mText = value;
		}
	}

	/// <summary>
	/// The text the label was set up with, used by the callers as a string.Format template
	/// (e.g. "ATK {0}"). Later changes to text do not change it.
	/// </summary>

	public string cacheText { get { return (mCacheText != null) ? mCacheText : mText; } }

	/// <summary>
	/// Width in pixels after which the text wraps (0 = no wrapping).
	/// </summary>

	public int lineWidth { get { return mLineWidth; } set { mLineWidth = value; } }
}
