//战场背景管理类
using UnityEngine;
/// <summary>
/// Picks a random background and a random decoration when the scene starts.
/// </summary>
public class CombatScenesManager : MonoBehaviour
{
	public Texture2D[] bgTextures;
	public UITexture bgLeft;
	public UITexture bgRight;
	public UISprite itemTop;
	public UISprite itemDown;

	void Start ()
	{
		SetBG ();
		SetItem ();
	}

	/// <summary>
	/// 背景显示
	/// </summary>
	void SetBG ()
	{
		//设置左边的场景背景
		int index = Random.Range (0, bgTextures.Length);
		// Both halves show the same texture; the int form of Random.Range excludes its upper
		// bound, so index runs 0 to Length-1, and bgTextures needs at least one entry.
		bgLeft.mainTexture = bgTextures [index];
		bgRight.mainTexture = bgTextures [index];
	}

	/// <summary>
	/// 设置装饰图片
	/// </summary>
	void SetItem ()
	{
		// The int upper bound is excluded, so the sprite name is one of "1" to "5".
		int index = Random.Range (1, 6);
		itemTop.spriteName = index.ToString ();
		itemDown.spriteName = index.ToString ();

		itemTop.MakePixelPerfect ();
		itemDown.MakePixelPerfect ();

		// Enlarges both decorations to 1.5 times the size that MakePixelPerfect left them at.
		itemTop.transform.localScale *= 1.5f;
		itemDown.transform.localScale *= 1.5f;
	}
}
