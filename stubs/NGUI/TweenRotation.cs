// Small replacement for NGUI's TweenRotation, written from the callers in src/.
using UnityEngine;

/// <summary>
/// Turns an object's local rotation from the angles `from` to `to` (degrees).
/// </summary>

public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate (float factor)
	{
		Vector3 angles = from + (to - from) * factor;
		transform.localRotation = Quaternion.Euler(angles.x, angles.y, angles.z);
	}
}
