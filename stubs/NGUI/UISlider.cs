// Small replacement for NGUI's UISlider, written from the callers in src/.
using UnityEngine;

/// <summary>
/// A progress bar (the loading bar).
/// </summary>

public class UISlider : MonoBehaviour
{
	float mValue = 1f;

	/// <summary>
	/// Filled part, 0 to 1.
	/// </summary>

	public float sliderValue { get { return mValue; } set { mValue = Mathf.Clamp(value, 0f, 1f); } }
}
