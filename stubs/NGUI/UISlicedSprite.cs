// Small replacement for NGUI's UISlicedSprite, written from the callers in src/.
using UnityEngine;

/// <summary>
/// A sprite drawn as nine slices; only the reported type differs from UISprite.
/// </summary>

public class UISlicedSprite : UISprite
{
	public override Type type { get { return UISprite.Type.Sliced; } }
}
