// Small replacement for NGUI's UIEventListener, written from the callers in src/.
using UnityEngine;

/// <summary>
/// Passes the UI messages an object gets (OnClick, OnSelect) on to delegates, so a script can
/// handle another object's clicks. A disabled listener passes nothing on (the tutorial switches
/// one off to keep a click from reaching its handler).
/// </summary>

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate (GameObject go);
	public delegate void BoolDelegate (GameObject go, bool state);

	public VoidDelegate onClick;
	public BoolDelegate onSelect;

	void OnClick ()
	{
		if (enabled && onClick != null) onClick(gameObject);
	}

	void OnSelect (bool selected)
	{
		if (enabled && onSelect != null) onSelect(gameObject, selected);
	}

	/// <summary>
	/// The listener on go, added when there is none yet.
	/// </summary>

	static public UIEventListener Get (GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null) listener = go.AddComponent<UIEventListener>();
		return listener;
	}
}
