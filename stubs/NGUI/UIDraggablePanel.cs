// Small replacement for NGUI's UIDraggablePanel, written from the callers in src/ (with this
// project's onDragMove member).
using UnityEngine;

/// <summary>
/// A scrolling panel. There is no dragging here; the callers move it with MoveRelative,
/// ResetPosition and SpringPanel.
/// </summary>

[RequireComponent(typeof(UIPanel))]
public class UIDraggablePanel : MonoBehaviour
{
	public delegate void OnDragFinished ();

	/// <summary>
	/// Called when a drag ends.
	/// </summary>

	public OnDragFinished onDragFinished;

	/// <summary>
	/// Called each time the panel is moved by a drag.
	/// </summary>

	public OnDragFinished onDragMove;

	UIPanel mPanel;
	bool mHasStart = false;
	Vector3 mStartPos;

	/// <summary>
	/// The panel on this object.
	/// </summary>

	public UIPanel panel
	{
		get
		{
			if (mPanel == null)
			{
				mPanel = GetComponent<UIPanel>();
				if (mPanel == null) mPanel = gameObject.AddComponent<UIPanel>();
			}
			return mPanel;
		}
	}

	void Start ()
	{
		KeepStart();
	}

	void KeepStart ()
	{
		if (!mHasStart)
		{
			mStartPos = transform.localPosition;
			mHasStart = true;
		}
	}

	/// <summary>
	/// Scrolls the panel back to where it started.
	/// </summary>

	public void ResetPosition ()
	{
		KeepStart();
		SpringPanel sp = GetComponent<SpringPanel>();
		if (sp != null) sp.enabled = false;
		panel.Scroll(mStartPos - transform.localPosition);
	}

	/// <summary>
	/// Scrolls the panel by relative.
	/// </summary>

	public void MoveRelative (Vector3 relative)
	{
		KeepStart();
		panel.Scroll(relative);
		if (onDragMove != null) onDragMove();
	}
}
