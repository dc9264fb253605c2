// Small replacement for NGUI's UIGrid, written from the callers in src/ (with this project's
// children and sortedReverse members).
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lays its active children out in cells, row by row (Horizontal) or column by column
/// (Vertical), starting a new line after maxPerLine cells (0 = one line).
/// </summary>

public class UIGrid : MonoBehaviour
{
	public enum Arrangement
	{
		Horizontal,
		Vertical,
	}

	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;

	/// <summary>
	/// Orders the children by name before laying them out.
	/// </summary>

	public bool sorted = false;

	/// <summary>
	/// With sorted, orders the names from last to first.
	/// </summary>

	public bool sortedReverse = false;

	/// <summary>
	/// Set to lay the children out again on the next Update.
	/// </summary>

	public bool repositionNow = false;

	/// <summary>
	/// The active children in layout order.
	/// </summary>

	public List<Transform> children
	{
		get
		{
			List<Transform> list = new List<Transform>();
			for (int i = 0; i < transform.childCount; ++i)
			{
				Transform t = transform.GetChild(i);
				if (t.gameObject.activeSelf) list.Add(t);
			}

			if (sorted)
			{
				// Insertion sort keeps children of the same name in their order.
				for (int i = 1; i < list.Count; ++i)
				{
					Transform t = list[i];
					int j = i - 1;
					while (j >= 0 && Compare(list[j], t) > 0)
					{
						list[j + 1] = list[j];
						--j;
					}
					list[j + 1] = t;
				}
			}
			return list;
		}
	}

	int Compare (Transform a, Transform b)
	{
		int c = string.CompareOrdinal(a.name, b.name);
		return sortedReverse ? -c : c;
	}

	void Start ()
	{
		Reposition();
	}

	void Update ()
	{
		if (repositionNow)
		{
			repositionNow = false;
			Reposition();
		}
	}

	/// <summary>
	/// Lays the children out now.
	/// </summary>

	public void Reposition ()
	{
		int x = 0;
		int y = 0;

		foreach (Transform t in children)
		{
			float z = t.localPosition.z;
			t.localPosition = (arrangement == Arrangement.Horizontal) ?
				new Vector3(cellWidth * x, -cellHeight * y, z) :
				new Vector3(cellWidth * y, -cellHeight * x, z);

			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				++y;
			}
		}
	}
}
