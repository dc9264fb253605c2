/*
 * Loads the "SayData" table into SayData objects held in an array and a by-ID dictionary, both
 * filled by InitSayDataManager. GetAllNewItem returns that array itself, so changes a caller makes
 * are seen by every later reader. GetNewItem looks up one ID.
 */
using UnityEngine;
using System.Collections.Generic;

public class SayDataManager
{
    public SayDataManager() { }

    private static SayDataManager sInstance = null;

    public static SayDataManager Instance
    {
        get
        {
            if (sInstance == null)
            {
                sInstance = new SayDataManager();
            }
            return sInstance;
        }
    }

    //文件名，用于CSVParser
    public string TableName()
    {
        return "SayData";
    }

    SayData[] itemArray;

    Dictionary<int, SayData> KeyTItemMap;

    public void InitSayDataManager()
    {
        //数据结构初始化_必须在数据初始化调用之前
        KeyTItemMap = new Dictionary<int, SayData>();

        //TItem表数据
        SayDataTable[] items = CSVParser.Parse<SayDataTable>(TableName());
        itemArray = new SayData[items.Length];
        //创建Item同时初始化;
        for (int i = 0; i < items.Length; i++)
        {
            SayData ItemInfo = new SayData();
            ItemInfo.Deserialize(items[i]);
            itemArray[i] = ItemInfo;
            KeyTItemMap[(int)itemArray[i].ID] = ItemInfo;
        }
    }

    public SayData[] GetAllNewItem()
    {
        return itemArray;
    }

    /// <summary>
    /// On a miss ret is null, so a SystemInfoWnd message names the key and a new, empty SayData
    /// with a null Icon is returned.
    /// </summary>
    public SayData GetNewItem(int key)
    {
        SayData ret;
        if (KeyTItemMap.TryGetValue(key, out ret))
        {
            return ret;
        }
        if (ret == null)
        {
            Window<SystemInfoWnd>.instance.Open("SayData id : " + key + " is none");
        }
        return new SayData();
    }
}
