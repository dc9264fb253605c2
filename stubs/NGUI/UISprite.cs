// Small replacement for NGUI's UISprite, written from the callers in src/.
using UnityEngine;

/// <summary>
/// A picture taken from an atlas by name. The atlas, name and fill are only kept.
/// </summary>

public class UISprite : UIWidget
{
	/// <summary>
	/// How the sprite fills its area.
	/// </summary>

	public enum Type
	{
		Simple,
		Sliced,
		Tiled,
	}

	UIAtlas mAtlas;
	string mSpriteName = "";
	float mFillAmount = 1f;

	/// <summary>
	/// Atlas the sprite is taken from.
	/// </summary>

	public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; } }

	/// <summary>
	/// Name of the sprite in the atlas.
	/// </summary>

	public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }

	/// <summary>
	/// Filled part of the sprite, 0 to 1 (gauges).
	/// </summary>

	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp(value, 0f, 1f); } }

	/// <summary>
	/// How the sprite fills its area.
	/// </summary>

	public virtual Type type { get { return Type.Simple; } }
}
