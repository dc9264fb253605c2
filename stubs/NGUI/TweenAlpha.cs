// Small replacement for NGUI's TweenAlpha, written from the callers in src/.
using UnityEngine;

/// <summary>
/// Fades the widget, or else the panel, on its object from `from` to `to`.
/// </summary>

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected override void OnUpdate (float factor)
	{
		float a = from + (to - from) * factor;
		UIWidget widget = GetComponent<UIWidget>();
		if (widget != null)
		{
			widget.alpha = a;
			return;
		}
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null) panel.alpha = a;
	}
}
