/*
 * SelectorByIndex is a list item with an index, made from the "SelectorByIndex" resource.
 * SelectorDrag watches a UICenterOnChild and passes the index of the centred item to its bound
 * delegate. SetInitSelect scrolls to a given index.
 */
using UnityEngine;

public class SelectorByIndex : MonoBehaviour
{
	public UILabel label_text;
	public int index;

	static public SelectorByIndex Create ()
	{
		GameObject go = Instantiate (Resources.Load ("SelectorByIndex")) as GameObject;
		return go.GetComponent<SelectorByIndex> ();
	}
}

public class SelectorDrag : MonoBehaviour
{
	public delegate void OnDelegateSelected (int index);

	OnDelegateSelected mOnDelegateSelected;
	UIPanel mPanel;

	public UICenterOnChild uicenter;
	public UIGrid grid;
	public int index;

	public void Bind (OnDelegateSelected onDelegateSelected)
	{
		mOnDelegateSelected = onDelegateSelected;
	}

	void Start ()
	{
		uicenter.onFinished = OnSelected;
	}

	void OnSelected ()
	{
		SelectorByIndex selector = uicenter.centeredObject.GetComponent<SelectorByIndex> ();
		// Re-centring the same index is ignored. Because SetInitSelect stores the index first, the
		// scroll it starts does not call the delegate.
		if (index == selector.index) {
			return;
		}
		index = selector.index;
		if (mOnDelegateSelected != null) {
			mOnDelegateSelected (index);
		}
	}

	public void SetInitSelect (int i)
	{
		index = i;
		// Scrolls left by one cell width per index. For example, index 2 with cellWidth 100 gives
		// x -200.
		SpringPanel.Begin (grid.transform.parent.gameObject, new Vector3 (-index * grid.cellWidth, grid.transform.parent.localPosition.y, grid.transform.parent.localPosition.z), 10);
	}
}
