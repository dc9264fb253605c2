// Small replacement for NGUI's UITexture, written from the callers in src/.
using UnityEngine;

/// <summary>
/// A widget that shows a whole texture; the texture is only kept.
/// </summary>

public class UITexture : UIWidget
{
	/// <summary>
	/// The texture shown.
	/// </summary>

	public Texture2D mainTexture;
}
