/*
 * Loads the "RechargeData" table into RechargeData objects, keeps them in a list and a by-ID
 * dictionary, and serves them through a lazily created single instance. InitRechargeDataManager
 * must run before either getter.
 */
using System.Collections.Generic;

public class RechargeDataManager
{

    public RechargeDataManager() { }

    private static RechargeDataManager sInstance = null;

    public static RechargeDataManager Instance
    {
        get
        {
            if (sInstance == null)
            {
                sInstance = new RechargeDataManager();
            }
            return sInstance;
        }
    }

    //文件名，用于CSVParser
    public string TableName()
    {
        return "RechargeData";
    }

    List<RechargeData> itemArray;

    Dictionary<int, RechargeData> KeyTItemMap;

    public void InitRechargeDataManager()
    {
        //数据结构初始化_必须在数据初始化调用之前
        KeyTItemMap = new Dictionary<int, RechargeData>();

        //TItem表数据
        RechargeDataTable[] items = CSVParser.Parse<RechargeDataTable>(TableName());
        itemArray = new List<RechargeData>();
        //创建Item同时初始化;
        for (int i = 0; i < items.Length; i++)
        {
            RechargeData ItemInfo = new RechargeData();
            ItemInfo.Deserialize(items[i]);
            itemArray.Add(ItemInfo);
            // itemArray[i] is the entry just added, so the list and the map hold the same object.
            // A repeated ID leaves both rows in the list but only the last in the map.
            KeyTItemMap[(int)itemArray[i].ID] = ItemInfo;
        }
    }

    public List<RechargeData> GetAllNewItem()
    {
        return itemArray;
    }

    /// <summary>
    /// A miss opens a message naming the key and returns an unfilled RechargeData, with null PID
    /// and Icon, rather than null.
    /// </summary>
    public RechargeData GetNewItem(int key)
    {
        RechargeData ret;
        if (KeyTItemMap.TryGetValue(key, out ret))
        {
            return ret;
        }
        if (ret == null)
        {
            Window<SystemInfoWnd>.instance.Open("RechargeData id : " + key + " is none");
        }
        return new RechargeData();
    }
}
