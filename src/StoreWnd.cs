using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Shop window with two lists in one grid: the card packs of the StoreData table (OpenStore) and
/// the gem top-ups of the RechargeData table (OpenRecharge).
/// </summary>
public class StoreWnd : Window<StoreWnd>
{
    public UIGrid grid;

    /// <summary>
    /// Read from the table on the first OpenStore; the table is not loaded with the others at start.
    /// </summary>
    private List<StoreData> mStoreDatas;

    public void OpenStore()
    {
        if (mStoreDatas == null)
        {
            mStoreDatas = new List<StoreData>();
            foreach (StoreDataTable sdt in CSVParser.Parse<StoreDataTable>("StoreData"))
            {
                StoreData data = new StoreData();
                data.Deserialize(sdt);
                mStoreDatas.Add(data);
            }
        }
        Clear();
        foreach (StoreData data in mStoreDatas)
        {
            Add(StoreItem.Create(data), data.ID);
        }
        grid.repositionNow = true;
        UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Reverse);
    }

    public void OpenRecharge()
    {
        Clear();
        foreach (RechargeData data in RechargeDataManager.Instance.GetAllNewItem())
        {
            Add(StoreItem.Create(data), data.ID);
        }
        grid.repositionNow = true;
        UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Reverse);
    }

    public void Close()
    {
        UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Forward);
    }

    void OnClickBack()
    {
        Close();
    }

    void Clear()
    {
        foreach (Transform child in grid.transform)
        {
            Destroy(child.gameObject);
        }
    }

    /// <summary>
    /// Rows are named after the offer ID, as SteryStoreWindow names its rows.
    /// </summary>
    void Add(StoreItem item, SmartInt id)
    {
        item.transform.parent = grid.transform;
        item.transform.localScale = Vector3.one;
        item.transform.localPosition = Vector3.zero;
        item.name = id.ToString();
    }
}
