/*
 * Parses the GameOptionData table into Deserialize'd GameOptionData objects, held both in table
 * order and in a map by ID, behind one lazily made shared instance. InitGameOptionDataManager must
 * run before GetAllNewItem or GetNewItem, which only read what it built.
 */
using System.Collections.Generic;

public class GameOptionDataManager
{
    public GameOptionDataManager() { }

    private static GameOptionDataManager sInstance = null;

    public static GameOptionDataManager Instance
    {
        get
        {
            if (sInstance == null)
            {
                sInstance = new GameOptionDataManager();
            }
            return sInstance;
        }
    }

    //文件名，用于CSVParser
    public string TableName()
    {
        return "GameOptionData";
    }

    GameOptionData[] itemArray;

    Dictionary<int, GameOptionData> KeyTItemMap;

    public void InitGameOptionDataManager()
    {
        //数据结构初始化_必须在数据初始化调用之前
        KeyTItemMap = new Dictionary<int, GameOptionData>();

        //TItem表数据
        GameOptionDataTable[] items = CSVParser.Parse<GameOptionDataTable>(TableName());
        itemArray = new GameOptionData[items.Length];
        //创建Item同时初始化;
        for (int i = 0; i < items.Length; i++)
        {
            GameOptionData ItemInfo = new GameOptionData();
            ItemInfo.Deserialize(items[i]);
            itemArray[i] = ItemInfo;
            // With duplicate IDs the later row wins in the map, while the array keeps both rows.
            KeyTItemMap[itemArray[i].ID] = ItemInfo;
        }
    }

    public GameOptionData[] GetAllNewItem()
    {
        return itemArray;
    }

    /// <summary>
    /// A missing key shows a notice and returns an empty GameOptionData instead of null.
    /// </summary>
    public GameOptionData GetNewItem(int key)
    {
        GameOptionData ret;
        if (KeyTItemMap.TryGetValue(key, out ret))
        {
            return ret;
        }
        // A miss leaves ret null, so every missing key shows this notice.
        if (ret == null)
        {
            Window<SystemInfoWnd>.instance.Open("GameOptionData id : " + key + " is none");
        }
        return new GameOptionData();
    }
}
