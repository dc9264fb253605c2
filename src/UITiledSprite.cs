/*
 * A sliced sprite whose type always reports Tiled.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UITiledSprite : UISlicedSprite
{
	public override Type type { get { return UISprite.Type.Tiled; } }
}
