// Small replacement for NGUI's UICheckbox, written from the callers in src/.
using UnityEngine;

/// <summary>
/// A checkbox that a click toggles. Checkboxes sharing a radioButtonRoot form a group in which
/// one is checked at a time; a click does not uncheck a checked one there.
/// </summary>

public class UICheckbox : MonoBehaviour
{
	/// <summary>
	/// Root of the checkboxes that act as one radio group (null = a plain checkbox).
	/// </summary>

	public Transform radioButtonRoot;

	/// <summary>
	/// Object told of each change of the box's state, and the message it is sent (with the state).
	/// </summary>

	public GameObject eventReceiver;
	public string functionName = "OnActivate";

	bool mChecked = false;

	/// <summary>
	/// Whether the box is checked; checking one of a radio group unchecks the others.
	/// </summary>

	public bool isChecked
	{
		get
		{
			return mChecked;
		}
		set
		{
			if (value && radioButtonRoot != null)
			{
				foreach (UICheckbox cb in radioButtonRoot.GetComponentsInChildren<UICheckbox>(true))
				{
					if (cb != this && cb.radioButtonRoot == radioButtonRoot) cb.mChecked = false;
				}
			}
			bool changed = mChecked != value;
			mChecked = value;
			if (changed && eventReceiver != null) eventReceiver.SendMessage(functionName, mChecked, SendMessageOptions.DontRequireReceiver);
		}
	}

	void OnClick ()
	{
		if (radioButtonRoot == null || !mChecked) isChecked = !mChecked;
	}
}
