/*
 * Adds a carousel effect to a draggable NGUI panel whose grid children are laid out horizontally
 * or vertically. Each LateUpdate turns the panel's clip offset into a current index and a
 * fraction, then moves and scales the children around that index. When a drag ends or a child is
 * clicked, MoveNum springs the panel so the chosen index lines up. The child list is read from the
 * grid once, on the first frame it has children; Reset clears it and springs the panel back to its
 * start position.
 */
using UnityEngine;
using System.Collections.Generic;

public class DragPanelEffect2D : MonoBehaviour {

	public delegate void OnSelected(GameObject go);
	
	public OnSelected onSelected;
	
	public UIDraggablePanel drag;
	
	public UIGrid grid;
	
	/// <summary>
	/// Fraction of a cell by which the current and previous items shift as the fraction grows.
	/// </summary>
	public float movedelat;
	
	//移动的最大大小
	public float max;
	
	//移动的最小大小
	public float min;
	
	//下面的格子大小
	public float graded;
	
	private int mCurrentNum;
	/// <summary>
	/// Clamps the raw index into the child list; in horizontal mode it is one less than
	/// mCurrentNum, e.g. raw 3 gives 2, and raw 0 gives 0 after clamping.
	/// </summary>
	public int currentNum
	{
		get
		{
			int index = mCurrentNum;
			if(grid.arrangement == UIGrid.Arrangement.Horizontal)
			{
				index = mCurrentNum-1;
			}
			
			if(index < 0)
			index = 0;
			if(index >= childrens.Count)
			index = childrens.Count-1;
			return index;
		}
	}
	private float currentPercent;
	
	private float cachePercent = -1f;
	
	private int moveNum;
	
	/// <summary>
	/// True when the offset grew on its last change; OnDragFinished uses it to settle on
	/// mCurrentNum or on the index before it.
	/// </summary>
	private bool fangxiang = true;
	
	void Start() {
		// Saved so Reset can spring the panel back to this position.
		initPanelPos = drag.panel.transform.localPosition;
		drag.onDragFinished = OnDragFinished;
	}
	
	private void OnDragFinished()
	{
		// When the offset last decreased, the panel settles one index lower than when it
		// increased.
		if(!fangxiang)
		{
			MoveNum(mCurrentNum-1);
		}
		else
		{
			MoveNum(mCurrentNum);
		}
	}
	
	private Vector3 initPanelPos = Vector3.zero;
	
	private void OnSelectItem(GameObject go)
	{
		// Children are matched by GameObject name, and onSelected is called once for each child
		// whose name matches.
		for(int i=0;i<childrens.Count;i++)
		{
			if(childrens[i].gameObject.name == go.name)
			{
				MoveNum(i);
				
				onSelected(go);
			}
		}
	}

	private List<Transform> childrens;
	void LateUpdate() {
		if(grid.transform.childCount < 1)
		{
			return;
		}
		// The child list and click handlers are set up once; Reset clears childrens so new
		// children are picked up on a later frame.
		if(childrens == null && grid.transform.childCount>0)
		{
			childrens = grid.children;
			foreach(Transform tran in childrens)
			{
				UIHelper.Register(tran.gameObject).onClick = OnSelectItem;
			}
		}
		int count = childrens.Count;
		if(count < 1)
		{
			return ;
		}
		
		Vector4 clip = drag.panel.clipRange;
		float cellOffset = 0;
		if(grid.arrangement == UIGrid.Arrangement.Horizontal)
		{
			// Clip offset in cells; e.g. x = 250 with cellWidth 100 gives cellOffset = 2.5, so item 2
			// at 50 percent.
			cellOffset = (clip.x/grid.cellWidth);
		}
		else
		{
			// Vertical children sit at negative y (-cellHeight * i), so the clip y is negated to
			// give a positive cell count.
			cellOffset = (-clip.y/grid.cellHeight);
		}
		
		// The integer part picks the current item and the remainder is the fraction; the cast
		// truncates toward zero, so an offset of -0.5 gives index 0.
		mCurrentNum = (int)cellOffset;
		currentPercent = cellOffset - mCurrentNum;
		
		// cachePercent holds the last offset, starting at -1; nothing is laid out again while the
		// offset is unchanged.
		if(cachePercent == cellOffset)
		return ;
		
		fangxiang = cellOffset>cachePercent;
		cachePercent = cellOffset;
		
		if(mCurrentNum >= 0 && mCurrentNum < childrens.Count)
		{
			// The item before the current one is treated as the outgoing item.
			moveNum = mCurrentNum - 1;
			for(int i=0;i<childrens.Count;i++)
			{
				if(i == mCurrentNum)
				{
					Transform item = childrens[mCurrentNum];
					
					// The current item grows from 1 toward max as the fraction rises, e.g. max 1.5
					// and fraction 0.4 give scale 1.2.
					float scale = 1 + (max -1)*currentPercent;
					
					if(grid.arrangement == UIGrid.Arrangement.Horizontal)
					{
						// e.g. cellWidth 100, index 2, movedelat 0.5, fraction 0.4: x = 200 - 20 =
						// 180.
						float x = grid.cellWidth*mCurrentNum - grid.cellWidth*movedelat  *currentPercent;
						item.localPosition = new Vector3(x,item.localPosition.y,item.localPosition.z);
					}
					else
					{
						float y = -grid.cellHeight*mCurrentNum - (-grid.cellHeight*movedelat*currentPercent );
						
						item.localPosition = new Vector3(item.localPosition.x,y,item.localPosition.z);
					}
					
					if(scale <= 0)
					scale = 0.1f;
					item.localScale = new Vector3(scale,scale,1);
				}
				else
				if(i == moveNum)
				{
					Transform item = childrens[i];
					// The outgoing item shrinks from max back toward 1 as the fraction rises.
					float scale = 1 + (max -1)*(1 - currentPercent);
					if(grid.arrangement == UIGrid.Arrangement.Horizontal )
					{
						float x = grid.cellWidth*i - grid.cellWidth*movedelat*(1+currentPercent);
						item.localPosition = new Vector3(x,item.localPosition.y,item.localPosition.z);
					}
					else
					{
						float y = -grid.cellHeight*i - (-grid.cellHeight*movedelat*(1+currentPercent));
						item.localPosition = new Vector3(item.localPosition.x,y,item.localPosition.z);
					}
					
					
					if(scale <= 0)
					scale = 0.1f;
					item.localScale = new Vector3(scale,scale,1);
				}
				else
				if(grid.arrangement == UIGrid.Arrangement.Horizontal && i < mCurrentNum -1)
				{
					Transform item = childrens[i];
					float x = grid.cellWidth*i - grid.cellWidth*movedelat *2;
					item.localPosition = new Vector3(x,item.localPosition.y,item.localPosition.z);
					item.localScale = new Vector3(1,1,1);
				}
				else if (grid.arrangement == UIGrid.Arrangement.Vertical && i < mCurrentNum-1)
				{
					Transform item = childrens[i];
					float y = -grid.cellHeight*i - (-grid.cellHeight*movedelat *2);
					item.localPosition = new Vector3(item.localPosition.x,y,item.localPosition.z);
					
					// Vertical items further back shrink by graded per step, e.g. graded 0.1 and
					// two steps back give scale 0.8, with 0.1 as the floor.
					float shrink = ((mCurrentNum - i - 1 )*graded);
					
					float scale = 1-shrink;
					
					if(scale <= 0)
					scale = 0.1f;
					item.localScale = new Vector3(scale,scale,1);
				}
				else
				{
					Transform item = childrens[i];
					
					if(grid.arrangement == UIGrid.Arrangement.Horizontal)
					{
						float x = grid.cellWidth*i;
						item.localPosition = new Vector3(x,item.localPosition.y,item.localPosition.z);
					}
					else
					{
						float y = -grid.cellHeight*i;
						item.localPosition = new Vector3(item.localPosition.x,y,item.localPosition.z);
					}
					
					// Items after the current one shrink by graded for each step beyond the next
					// item; the next item gives (i - current - 1) = 0 and stays at scale 1.
					float shrink = ((i - mCurrentNum -1)*graded);
					
					float scale = 1 - shrink;
					
					if(scale <= 0)
					scale = 0.1f;
					
					item.localScale = new Vector3(scale,scale,1);
				}
			}
		}
		else
		{
			// An offset before the first item or past the last one springs the panel back to that
			// end.
			if(mCurrentNum < 0)
			{
				mCurrentNum = 0;
				MoveNum(mCurrentNum);
			}
			else if(mCurrentNum >= childrens.Count)
			{
				mCurrentNum = childrens.Count - 1;
				MoveNum(mCurrentNum);
			}
		}
	}
	
	public void Reset() {
		childrens = null;
		// Springs with strength 20, where MoveNum uses 10; once back at the start position, the
		// first item is selected again.
		SpringPanel.Begin(drag.gameObject, initPanelPos, 20).onFinished = delegate {
			mCurrentNum = 0;
			MoveNum(mCurrentNum);
		};	
	}
	
	public void MoveNum(SmartInt num)
	{
		if(num < 0)
		num = 0;
		Vector3 pos = Vector3.zero;
		if(grid.arrangement == UIGrid.Arrangement.Horizontal)
		{
			// The panel moves opposite to the grid, one cell past the index, e.g. index 2 with
			// cellWidth 100 gives x = -300.
			pos = new Vector3((num+1)*(-grid.cellWidth),drag.panel.transform.localPosition.y,drag.panel.transform.localPosition.z);
		}
		else
		{
			pos = new Vector3(drag.panel.transform.localPosition.x,(num+1)*(grid.cellHeight),drag.panel.transform.localPosition.z);
		}
		
		SpringPanel.Begin(drag.gameObject,pos, 10).onFinished = OnSelectedFinished;
	}
	
	private void OnSelectedFinished()
	{
		
	}
	
}
