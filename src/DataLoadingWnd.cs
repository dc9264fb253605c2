/*
 * Loading overlay shown and hidden by activating its object. OnlyShow pins it so that Hide is
 * ignored until OnlyHide. ShowAndEnumeratorPass yields every frame until a click calls the stored
 * delegate with true and hides the overlay.
 */
using UnityEngine;
using System.Collections;

public class DataLoadingWnd : Window<DataLoadingWnd> {
	public delegate void VoidDelegate(bool sure);
	bool only;
	bool wait;
	VoidDelegate mDelegateSure;
	public override void OnAwkae() {
		base.OnAwkae ();
		GetComponent<UIPanel> ().enabled = true;
		// The panel is enabled but the object is deactivated, so the overlay starts hidden.
		gameObject.SetActive(false);
	}
	public void Show() {
		gameObject.SetActive(true);
	}
	public void OnlyShow() {
		only = true;
		gameObject.SetActive(true);
	}
	public void OnlyHide() {
		gameObject.SetActive(false);
		only = false;
	}
	public void Hide() {
		if (only)
			return;
		gameObject.SetActive (false);
	}
	public IEnumerator ShowAndEnumeratorPass(VoidDelegate delegateSure) {
		mDelegateSure = delegateSure;
		Show ();
		wait = true;
		while (wait)
			yield return null;
	}
	void OnClick() {
		if (wait) {
			mDelegateSure(true); 
			Hide ();
			wait = false;
		}
	}
}
