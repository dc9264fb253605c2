// Small replacement for NGUI's UIWidget, written from the callers in src/.
using UnityEngine;

/// <summary>
/// Base of the drawn UI pieces (labels, sprites, textures). Nothing is drawn here: the colour,
/// alpha and depth are only kept.
/// </summary>

public class UIWidget : MonoBehaviour
{
	Color mColor = Color.white;
	int mDepth = 0;
	bool mHasNativeScale = false;
	Vector3 mNativeScale;

	/// <summary>
	/// Colour tint of the widget.
	/// </summary>

	public Color color { get { return mColor; } set { mColor = value; } }

	/// <summary>
	/// Alpha part of the colour.
	/// </summary>

	public float alpha
	{
		get
		{
			return mColor.a;
		}
		set
		{
			Color c = mColor;
			c.a = value;
			mColor = c;
		}
	}

	/// <summary>
	/// Draw order among the widgets of a panel.
	/// </summary>

	public int depth { get { return mDepth; } set { mDepth = value; } }

	/// <summary>
	/// Sets the widget back to its native size. There is no art to measure, so the native size is
	/// the scale the widget had the first time this was called; callers scale it again afterwards.
	/// </summary>

	public virtual void MakePixelPerfect ()
	{
		if (!mHasNativeScale)
		{
			mNativeScale = transform.localScale;
			mHasNativeScale = true;
		}
		transform.localScale = mNativeScale;
	}
}
