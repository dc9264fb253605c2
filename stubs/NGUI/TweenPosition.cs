// Small replacement for NGUI's TweenPosition, written from the callers in src/.
using UnityEngine;

/// <summary>
/// Moves an object's local position from `from` to `to`.
/// </summary>

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate (float factor)
	{
		transform.localPosition = from + (to - from) * factor;
	}

	/// <summary>
	/// Moves go from where it is to the local position pos over duration seconds.
	/// </summary>

	static public TweenPosition Begin (GameObject go, float duration, Vector3 pos)
	{
		TweenPosition comp = UITweener.Begin<TweenPosition>(go, duration);
		comp.from = go.transform.localPosition;
		comp.to = pos;
		return comp;
	}
}
