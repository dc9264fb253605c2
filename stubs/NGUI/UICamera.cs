// Small replacement for NGUI's UICamera, written from the callers in src/ (with this project's
// OnlyClickGo member).
using UnityEngine;

/// <summary>
/// Delivers touches to the UI as messages. There is no screen here: the host says which object
/// was touched (Click).
/// </summary>

public class UICamera : MonoBehaviour
{
	/// <summary>
	/// Camera that handled the last touch.
	/// </summary>

	static public Camera currentCamera;

	/// <summary>
	/// Where the last touch hit.
	/// </summary>

	static public RaycastHit lastHit;

	/// <summary>
	/// While set, only this object and its children can be clicked (the tutorial points at one
	/// button this way).
	/// </summary>

	static public GameObject OnlyClickGo;

	static GameObject mSelected;

	/// <summary>
	/// The object that has the UI selection. Changing it sends OnSelect(false) to the old object
	/// and OnSelect(true) to the new one.
	/// </summary>

	static public GameObject selectedObject
	{
		get
		{
			return mSelected;
		}
		set
		{
			if (mSelected == value) return;
			GameObject old = mSelected;
			mSelected = value;
			if (old != null) old.SendMessage("OnSelect", false, SendMessageOptions.DontRequireReceiver);
			if (value != null && mSelected == value) value.SendMessage("OnSelect", true, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// Host glue, not an NGUI member: the press of a tap on go, as the UI camera delivers it.
	/// Returns false when the tap cannot reach go (inactive, collider or button switched off, or
	/// outside OnlyClickGo). Otherwise go becomes the selected object and gets OnPress(true); the
	/// host sends Release on a later frame, as a finger lifts.
	/// </summary>

	static public bool Press (GameObject go)
	{
		if (go == null || !go.activeInHierarchy) return false;
		if (OnlyClickGo != null && !IsInside(go.transform, OnlyClickGo.transform)) return false;

		Collider col = go.GetComponent<Collider>();
		if (col != null && !col.enabled) return false;
		UIButton button = go.GetComponent<UIButton>();
		if (button != null && !button.isEnabled) return false;

		if (currentCamera == null) currentCamera = Camera.main;
		RaycastHit hit = new RaycastHit();
		hit.point = go.transform.position;
		lastHit = hit;

		selectedObject = go;
		go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		return true;
	}

	/// <summary>
	/// Host glue: the end of the tap, OnPress(false) and OnClick, so UIEventListener.onClick and
	/// any OnClick of its own run.
	/// </summary>

	static public void Release (GameObject go)
	{
		if (go == null) return;
		go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
	}

	static bool IsInside (Transform t, Transform root)
	{
		for (; t != null; t = t.parent)
		{
			if (t == root) return true;
		}
		return false;
	}
}
