/*
 * Loads the "LevelSayData" table and turns each row's Say1 and Say2 columns, which hold
 * ';'-separated integers, into SmartInt lists keyed by row ID. InitLevelSayDataManager fills the
 * array and map once. GetNewItem then looks rows up by ID and, unlike the other managers, returns
 * null with no message when the ID is missing.
 */
using System.Collections.Generic;

public class LevelSayDataTable
{
    public SmartInt ID;
    public string Say1;
    public string Say2;
}

public class LevelSayData
{
    public SmartInt ID { get; set; }
    public List<SmartInt> Say1 { get; set; }
    public List<SmartInt> Say2 { get; set; }

    public void Deserialize(LevelSayDataTable lsdt)
    {
        ID = lsdt.ID;
        // Say1 and Say2 are always set to a list, empty when the column is null or empty, so
        // callers can iterate them without a null check.
        Say1 = new List<SmartInt>();
        if (!string.IsNullOrEmpty(lsdt.Say1))
        {
            string[] ss = lsdt.Say1.Split(';');
            foreach (string str in ss)
            {
                // Each number goes through int.Parse and then the implicit conversion to SmartInt.
                // Text such as "3;;4" throws on the empty middle entry.
                Say1.Add(int.Parse(str));
            }
        }
        Say2 = new List<SmartInt>();
        if (!string.IsNullOrEmpty(lsdt.Say2))
        {
            string[] ss = lsdt.Say2.Split(';');
            foreach (string str in ss)
            {
                Say2.Add(int.Parse(str));
            }
        }
    }
}

public class LevelSayDataManager
{
    public LevelSayDataManager() { }

    private static LevelSayDataManager sInstance = null;

    public static LevelSayDataManager Instance
    {
        get
        {
            if (sInstance == null)
            {
                sInstance = new LevelSayDataManager();
            }
            return sInstance;
        }
    }

    //文件名，用于CSVParser
    public string TableName()
    {
        return "LevelSayData";
    }

    LevelSayData[] itemArray;

    Dictionary<int, LevelSayData> KeyTItemMap;

    public void InitLevelSayDataManager()
    {
        //数据结构初始化_必须在数据初始化调用之前
        KeyTItemMap = new Dictionary<int, LevelSayData>();

        //TItem表数据
        LevelSayDataTable[] items = CSVParser.Parse<LevelSayDataTable>(TableName());
        itemArray = new LevelSayData[items.Length];
        //创建Item同时初始化;
        for (int i = 0; i < items.Length; i++)
        {
            LevelSayData ItemInfo = new LevelSayData();
            ItemInfo.Deserialize(items[i]);
            itemArray[i] = ItemInfo;
            KeyTItemMap[(int)itemArray[i].ID] = ItemInfo;
        }
    }

    public LevelSayData GetNewItem(int key)
    {
        LevelSayData ret;
        if (KeyTItemMap.TryGetValue(key, out ret))
        {
            return ret;
        }
        return ret;
    }
}
