/*
 * Loads the "ParticleData" table into ParticleData objects kept in an array and a by-ID
 * dictionary. InitParticleDataManager must run first. GetAllNewItem then returns the array itself,
 * and GetNewItem looks up one ID.
 */
using System.Collections.Generic;

public class ParticleDataManager
{
    public ParticleDataManager() { }

    private static ParticleDataManager sInstance = null;

    public static ParticleDataManager Instance
    {
        get
        {
            if (sInstance == null)
            {
                sInstance = new ParticleDataManager();
            }
            return sInstance;
        }
    }

    //文件名，用于CSVParser
    public string TableName()
    {
        return "ParticleData";
    }

    ParticleData[] itemArray;

    Dictionary<int, ParticleData> KeyTItemMap;

    public void InitParticleDataManager()
    {
        //数据结构初始化_必须在数据初始化调用之前
        KeyTItemMap = new Dictionary<int, ParticleData>();

        //TItem表数据
        ParticleDataTable[] items = CSVParser.Parse<ParticleDataTable>(TableName());
        itemArray = new ParticleData[items.Length];
        //创建Item同时初始化;
        for (int i = 0; i < items.Length; i++)
        {
            ParticleData ItemInfo = new ParticleData();
            ItemInfo.Deserialize(items[i]);
            itemArray[i] = ItemInfo;
            // A later row with the same ID replaces the earlier one in the map, but both stay in
            // the array.
            KeyTItemMap[(int)itemArray[i].ID] = ItemInfo;
        }
    }

    public ParticleData[] GetAllNewItem()
    {
        return itemArray;
    }

    /// <summary>
    /// A missing ID opens a SystemInfoWnd message naming the key and returns a new, unfilled
    /// ParticleData instead of null.
    /// </summary>
    public ParticleData GetNewItem(int key)
    {
        ParticleData ret;
        if (KeyTItemMap.TryGetValue(key, out ret))
        {
            return ret;
        }
        if (ret == null)
        {
            Window<SystemInfoWnd>.instance.Open("ParticleData id : " + key + " is none");
        }
        return new ParticleData();
    }
}
