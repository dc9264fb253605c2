// Small replacement for NGUI's SpringPanel, written from the callers in src/.
using System;
using UnityEngine;

/// <summary>
/// Scrolls a panel to a position over a few frames, quickly at first and slowing down at the end;
/// the higher the strength, the faster.
/// </summary>

public class SpringPanel : MonoBehaviour
{
	public delegate void OnFinished ();

	/// <summary>
	/// Position the panel moves to.
	/// </summary>

	public Vector3 target = Vector3.zero;

	public float strength = 10f;

	/// <summary>
	/// Called once the panel has arrived.
	/// </summary>

	public OnFinished onFinished;

	UIPanel mPanel;

	void Update ()
	{
		if (mPanel == null)
		{
			mPanel = GetComponent<UIPanel>();
			if (mPanel == null) mPanel = gameObject.AddComponent<UIPanel>();
		}

		Vector3 before = transform.localPosition;
		bool arrived;
		Vector3 after = SpringStep(before, target, strength, out arrived);
		mPanel.Scroll(after - before);

		if (arrived)
		{
			enabled = false;
			if (onFinished != null) onFinished();
		}
	}

	/// <summary>
	/// One frame of a spring from pos toward target: the distance left shrinks by the same share
	/// each second, and the last hundredth of a unit is skipped.
	/// </summary>

	static internal Vector3 SpringStep (Vector3 pos, Vector3 target, float strength, out bool arrived)
	{
		float share = 1f - (float)Math.Exp(-strength * Time.deltaTime);
		Vector3 next = pos + (target - pos) * share;
		arrived = Vector3.Distance(next, target) < 0.01f;
		return arrived ? target : next;
	}

	/// <summary>
	/// Starts scrolling the panel on go to pos; returns the spring so a caller can set onFinished.
	/// </summary>

	static public SpringPanel Begin (GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		sp.enabled = true;
		return sp;
	}
}
