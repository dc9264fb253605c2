/*
 * Loads the "QianDaoData" table, where each row's Reward text becomes a PropsReward, and serves
 * rows by ID. After InitQianDaoDataManager fills the list and map, getMonthItem picks the current
 * month's rows by building keys from the month number, and GetNewItem looks up one key.
 */
using UnityEngine;
using System.Collections.Generic;

public class QianDaoDataTable
{
    public int ID;
    public string Reward;
}

public class QianDaoData
{
    public int ID { get; set; }
    public PropsReward Reward { get; set; }

    public void Deserialize(QianDaoDataTable qddt)
    {
        ID = qddt.ID;
        // Reward is null when the column is empty.
        Reward = PropsReward.Deserialize(qddt.Reward);
    }
}

public class QianDaoDataManager
{
    public QianDaoDataManager() { }

    private static QianDaoDataManager sInstance = null;

    public static QianDaoDataManager Instance
    {
        get
        {
            if (sInstance == null)
            {
                sInstance = new QianDaoDataManager();
            }
            return sInstance;
        }
    }

    //文件名，用于CSVParser
    public string TableName()
    {
        return "QianDaoData";
    }

    List<QianDaoData> itemArray;

    Dictionary<int, QianDaoData> KeyTItemMap;

    public void InitQianDaoDataManager()
    {
        //数据结构初始化_必须在数据初始化调用之前
        KeyTItemMap = new Dictionary<int, QianDaoData>();

        //TItem表数据
        QianDaoDataTable[] items = CSVParser.Parse<QianDaoDataTable>(TableName());
        itemArray = new List<QianDaoData>();
        //创建Item同时初始化;
        for (int i = 0; i < items.Length; i++)
        {
            QianDaoData ItemInfo = new QianDaoData();
            ItemInfo.Deserialize(items[i]);
            itemArray.Add(ItemInfo);
            KeyTItemMap[itemArray[i].ID] = ItemInfo;
        }
    }

    public List<QianDaoData> GetAllNewItem()
    {
        return itemArray;
    }

    /// <summary>
    /// 获得当前月的签到信息
    /// </summary>
    /// <returns></returns>
    public List<QianDaoData> getMonthItem()
    {
        List<QianDaoData> Items = new List<QianDaoData>();
        int month = System.DateTime.Now.Month;
        //按天奖励,要从01天开始
        int monstart = month * 100 + 1;
        int monend = month * 100 + 20;
        for (int i = monstart; i <= monend; i++)
        {
            // The indexer throws KeyNotFoundException if any of the twenty keys is missing, so
            // each month needs all twenty rows in the table.
            Items.Add(KeyTItemMap[i]);
        }
        return Items;
    }

    public QianDaoData GetNewItem(int key)
    {
        QianDaoData ret;
        if (KeyTItemMap.TryGetValue(key, out ret))
        {
            return ret;
        }
        if (ret == null)
        {
            Window<SystemInfoWnd>.instance.Open("QianDaoData id : " + key + " is none");
        }
        return new QianDaoData();
    }
}
