// Small replacement for NGUI's UICenterOnChild, written from the callers in src/.
using UnityEngine;

/// <summary>
/// Scrolls the panel above it so that the child nearest to the middle of the panel's clipping
/// rectangle comes to the middle, and remembers that child.
/// </summary>

public class UICenterOnChild : MonoBehaviour
{
	/// <summary>
	/// Called when the panel has arrived at the centred child.
	/// </summary>

	public SpringPanel.OnFinished onFinished;

	GameObject mCenteredObject;

	/// <summary>
	/// The child that was centred last.
	/// </summary>

	public GameObject centeredObject { get { return mCenteredObject; } }

	void OnEnable ()
	{
		Recenter();
	}

	void LateUpdate ()
	{
		// With no dragging to end on a child, a centre is picked as soon as there is a child and none
		// is centred yet (or the centred one has gone).
		if ((mCenteredObject == null || mCenteredObject.transform.parent != transform) && transform.childCount > 0)
		{
			Recenter();
		}
	}

	/// <summary>
	/// Centres the nearest active child now.
	/// </summary>

	public void Recenter ()
	{
		UIPanel panel = null;
		for (Transform t = transform; t != null && panel == null; t = t.parent)
		{
			panel = t.GetComponent<UIPanel>();
		}
		if (panel == null) return;

		Vector3 middle = new Vector3(panel.clipRange.x, panel.clipRange.y, 0f);
		Transform closest = null;
		Vector3 closestPos = Vector3.zero;
		float min = float.MaxValue;

		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform child = transform.GetChild(i);
			if (!child.gameObject.activeSelf) continue;

			Vector3 pos = InPanel(child, panel.transform);
			pos.z = 0f;
			float dist = Vector3.Distance(pos, middle);
			if (dist < min)
			{
				min = dist;
				closest = child;
				closestPos = pos;
			}
		}

		if (closest == null) return;
		mCenteredObject = closest.gameObject;

		Transform pt = panel.transform;
		Vector3 offset = closestPos - middle;
		SpringPanel.Begin(panel.gameObject, pt.localPosition - offset, 8f).onFinished = onFinished;
	}

	/// <summary>
	/// Position of t in the space of its ancestor root (rotations are left out).
	/// </summary>

	static Vector3 InPanel (Transform t, Transform root)
	{
		Vector3 pos = Vector3.zero;
		for (; t != null && t != root; t = t.parent)
		{
			Vector3 s = t.localScale;
			pos = t.localPosition + new Vector3(pos.x * s.x, pos.y * s.y, pos.z * s.z);
		}
		return pos;
	}
}
