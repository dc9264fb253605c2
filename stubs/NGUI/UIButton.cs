// Small replacement for NGUI's UIButton, written from the callers in src/.
using UnityEngine;

/// <summary>
/// A button. A disabled button takes no clicks.
/// </summary>

public class UIButton : MonoBehaviour
{
	bool mIsEnabled = true;

	/// <summary>
	/// Whether the button can be clicked; switches the collider too when there is one.
	/// </summary>

	public bool isEnabled
	{
		get
		{
			return mIsEnabled;
		}
		set
		{
			mIsEnabled = value;
			Collider col = GetComponent<Collider>();
			if (col != null) col.enabled = value;
		}
	}
}
