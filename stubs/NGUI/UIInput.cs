// Small replacement for NGUI's UIInput, written from the callers in src/.
using UnityEngine;

/// <summary>
/// A text field. The host types into it by setting text.
/// </summary>

public class UIInput : MonoBehaviour
{
	string mText = "";

	/// <summary>
	/// The text typed in.
	/// </summary>

	public string text { get { return mText; } set { mText = (value != null) ? value : ""; } }

	/// <summary>
	/// Whether the field has the input focus; clearing it drops the UI selection.
	/// </summary>

	public bool selected
	{
		get
		{
			return UICamera.selectedObject == gameObject;
		}
		set
		{
			if (value) UICamera.selectedObject = gameObject;
			else if (UICamera.selectedObject == gameObject) UICamera.selectedObject = null;
		}
	}
}
