// Small replacement for NGUI's UIPanel, written from the callers in src/.
using UnityEngine;

/// <summary>
/// Holds a group of widgets with a common alpha and a clipping rectangle. Nothing is drawn.
/// </summary>

public class UIPanel : MonoBehaviour
{
	float mAlpha = 1f;

	/// <summary>
	/// Clipping rectangle in the panel's own space: x and y are the centre, z and w the size.
	/// It moves against the panel when the panel is scrolled, so x and y tell how far it has
	/// scrolled.
	/// </summary>

	public Vector4 clipRange;

	/// <summary>
	/// Alpha of the whole panel, 0 to 1.
	/// </summary>

	public float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp(value, 0f, 1f); } }

	/// <summary>
	/// The panel's transform.
	/// </summary>

	public Transform cachedTransform { get { return transform; } }

	/// <summary>
	/// Moves the panel by offset while the clipping rectangle stays where it was on screen.
	/// </summary>

	internal void Scroll (Vector3 offset)
	{
		transform.localPosition = transform.localPosition + offset;
		Vector4 cr = clipRange;
		cr.x -= offset.x;
		cr.y -= offset.y;
		clipRange = cr;
	}
}
