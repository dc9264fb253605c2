/*
 * Pop-up list window. ShowWnd creates one SelectorByIndex for each string under the centring
 * transform, numbered by position. Clicking the centred item closes the window and passes that
 * item's index to the stored delegate. The two Open overloads differ only in whether the grid
 * sorts its items.
 */
using UnityEngine;

public class SelectorWnd : Window<SelectorWnd>
{
	public delegate void OnSelectDelegate (SmartInt index);

	OnSelectDelegate mSelectDelegate;
	UIPanel mPanel;
	public UICenterOnChild uicenter;
	public UIGrid grid;

	// Use this for initialization
	void Start ()
	{
		mPanel = grid.transform.parent.GetComponent<UIPanel> ();
	}

	public void Open (string[] strs, OnSelectDelegate selectDelegate)
	{
		grid.sorted = false;
		ShowWnd (strs, selectDelegate);
	}

	public void Open (string[] strs, OnSelectDelegate selectDelegate,bool sortedReverse)
	{
		grid.sorted = true;
		grid.sortedReverse = sortedReverse;
		ShowWnd (strs, selectDelegate);
	}

	private void ShowWnd (string[] strs, OnSelectDelegate selectDelegate)
	{
		// A null or empty array leaves the window closed and the delegate unstored.
		if (strs == null || strs.Length <= 0) {
			return;
		}
		UIHelper.TweenPlay (gameObject, AnimationOrTween.Direction.Reverse);
		SpringPanel.Begin (mPanel.gameObject, new Vector3 (0, 0, mPanel.transform.localPosition.z), 8);
		mSelectDelegate = selectDelegate;
		for (int i = 0; i < strs.Length; ++i) {
			SelectorByIndex item = SelectorByIndex.Create ();
			item.label_text.text = strs [i];
			item.index = i;
			// Zero-padded names, e.g. 12 becomes "012", keep name order equal to index order.
			item.transform.name = i.ToString ("D3");
			item.transform.parent = uicenter.transform;
			item.transform.localPosition = Vector3.zero;
			item.transform.localScale = Vector3.one;
			UIHelper.Register (item.gameObject).onClick = OnClickCenterSelect;
		}
		grid.repositionNow = true;
	}

	void Close ()
	{
		foreach (Transform item in uicenter.transform) {
			Destroy (item.gameObject);
		}
		UIHelper.TweenPlay (gameObject, AnimationOrTween.Direction.Forward);
	}

	void OnClickCenterSelect (GameObject go)
	{
		// Clicks on items that are not centred are ignored, so the user must scroll to an item
		// before choosing it.
		if (go == uicenter.centeredObject) {
			SelectorByIndex selector = go.GetComponent<SelectorByIndex> ();
			// The index is read before Close destroys the items.
			SmartInt index = selector.index;
			Close ();
			if (selector != null && mSelectDelegate != null) {
				mSelectDelegate (index);
				// The delegate is cleared after use, so one opening gives at most one callback.
				mSelectDelegate = null;
			}
		}
	}
}
