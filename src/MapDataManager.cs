/*
 * Loads the "MapData" table and builds each map's list of levels from up to twelve Level columns,
 * each in the form "id|x*y". MapData.Deserialize passes every column with its column number to
 * DeserializeForLevel, which skips empty columns and has MapLevel parse the rest. MapDataManager
 * keeps the parsed maps in a list and a by-ID map, both filled by InitMapDataManager before any
 * lookup.
 */
using System.Collections.Generic;

public class MapLevelPos
{
    public SmartInt x { get; set; }
    public SmartInt y { get; set; }
}

public class MapLevel
{
    public SmartInt ID { get; set; }
    public SmartInt Num { get; set; }
    public MapLevelPos pos { get; set; }

    /// <summary>
    /// Example: "8|120*340" with num 3 gives ID 8, Num 3 and pos (120, 340). Text without '|' or
    /// '*' throws IndexOutOfRangeException.
    /// </summary>
    public void Deserialize(string level, SmartInt num)
    {
        Num = num;
        string[] levels = level.Split('|');
        ID = int.Parse(levels[0]);
        pos = new MapLevelPos();
        string[] poss = levels[1].Split('*');
        pos.x = int.Parse(poss[0]);
        pos.y = int.Parse(poss[1]);
    }
}

public class MapData
{
    public SmartInt ID { get; set; }
    public string Name { get; set; }  //名称
    public SpriteInfoBase Icon { get; set; }  //头像
    public List<MapLevel> levels { get; set; }

    public void Deserialize(MapDataTable mdt)
    {
        ID = mdt.ID;
        Icon = SpriteInfoBase.Deserialize(mdt.Icon);
        Name = mdt.Name;
        // The list is created before the calls below because DeserializeForLevel adds to it;
        // without it they would throw NullReferenceException.
        levels = new List<MapLevel>();
        // Num records the column, not the list position. If Level2 is empty, Level3's entry sits
        // at index 1 but keeps Num 3.
        DeserializeForLevel(mdt.Level1, 1);
        DeserializeForLevel(mdt.Level2, 2);
        DeserializeForLevel(mdt.Level3, 3);
        DeserializeForLevel(mdt.Level4, 4);
		DeserializeForLevel(mdt.Level5, 5);
        DeserializeForLevel(mdt.Level6, 6);
        DeserializeForLevel(mdt.Level7, 7);
        DeserializeForLevel(mdt.Level8, 8);
		DeserializeForLevel(mdt.Level9, 9);
        DeserializeForLevel(mdt.Level10, 10);
        DeserializeForLevel(mdt.Level11, 11);
        DeserializeForLevel(mdt.Level12, 12);
    }

    public void DeserializeForLevel(string level, SmartInt num)
    {
        if (!string.IsNullOrEmpty(level))
        {
            MapLevel ml = new MapLevel();
            ml.Deserialize(level, num);
            levels.Add(ml);
        }
    }
}

public class MapDataTable
{
    public SmartInt ID;
    public string Name;
    public string Icon;
    public string Level1;
    public string Level2;
    public string Level3;
    public string Level4;
    public string Level5;
    public string Level6;
    public string Level7;
    public string Level8;
    public string Level9;
    public string Level10;
    public string Level11;
    public string Level12;
}

public class MapDataManager
{
    public MapDataManager() { }

    private static MapDataManager sInstance = null;

    public static MapDataManager Instance
    {
        get
        {
            if (sInstance == null)
            {
                sInstance = new MapDataManager();
            }
            return sInstance;
        }
    }

    //文件名，用于CSVParser
    public string TableName()
    {
        return "MapData";
    }

    /// <summary>
    /// Parsed maps in table order. GetAllNewItem returns this same list, so changes made by callers
    /// show up here.
    /// </summary>
    List<MapData> itemArray;

    Dictionary<int, MapData> KeyTItemMap;

    public void InitMapDataManager()
    {
        //数据结构初始化_必须在数据初始化调用之前
        KeyTItemMap = new Dictionary<int, MapData>();

        //TItem表数据
        MapDataTable[] items = CSVParser.Parse<MapDataTable>(TableName());
        itemArray = new List<MapData>();
        //创建Item同时初始化;
        for (int i = 0; i < items.Length; i++)
        {
            MapData ItemInfo = new MapData();
            ItemInfo.Deserialize(items[i]);
            itemArray.Add(ItemInfo);
            KeyTItemMap[(int)itemArray[i].ID] = ItemInfo;
        }
    }

    public List<MapData> GetAllNewItem()
    {
        return itemArray;
    }

    /// <summary>
    /// On a miss ret is null, so the message window opens and an empty MapData with a null levels
    /// list is returned.
    /// </summary>
    public MapData GetNewItem(int key)
    {
        MapData ret;
        if (KeyTItemMap.TryGetValue(key, out ret))
        {
            return ret;
        }
        if (ret == null)
        {
            Window<SystemInfoWnd>.instance.Open("MapData id : " + key + " is none");
        }
        return new MapData();
    }
}
