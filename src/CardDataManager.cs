using System.Collections.Generic;

public class CardDataManager
{
    public CardDataManager() { }

    private static CardDataManager sInstance = null;

    public static CardDataManager Instance
    {
        get
        {
            if (sInstance == null)
            {
                sInstance = new CardDataManager();
            }
            return sInstance;
        }
    }

    //文件名，用于CSVParser
    public string TableName()
    {
        return "CardData";
    }

    List<CardData> itemArray;

    Dictionary<int, CardData> KeyTItemMap;

    /// <summary>
    /// For duplicate IDs the map keeps the last row while the list keeps all rows.
    /// </summary>
    public void InitCardDataManager()
    {
        //数据结构初始化_必须在数据初始化调用之前
        KeyTItemMap = new Dictionary<int, CardData>();

        //TItem表数据
        CardDataTable[] items = CSVParser.Parse<CardDataTable>(TableName());
        itemArray = new List<CardData>();
        //创建Item同时初始化;
        for (int i = 0; i < items.Length; i++)
        {
            CardData ItemInfo = new CardData();
            ItemInfo.Deserialize(items[i]);
            itemArray.Add(ItemInfo);
            KeyTItemMap[itemArray[i].ID] = ItemInfo;
        }
    }

    /// <summary>
    /// A missing key shows a notice and returns null; callers skip the card (or head) then.
    /// </summary>
    public CardData GetNewItem(int key)
    {
        CardData ret;
        if (KeyTItemMap.TryGetValue(key, out ret))
        {
            return ret;
        }
        if (ret == null)
        {
            Window<SystemInfoWnd>.instance.Open("CardData id : " + key + " is none");
        }
        return ret;
    }

    /// <summary>
    /// Frame sprite by card kind: up to 11 monster, up to 21 magic, above that trap.
    /// </summary>
    public static string GetKuang(int type)
    {
        if (type <= (int)CardDataType.Monster)
        {
            return "Monster_kuang";
        }
        if (type <= (int)CardDataType.MagicSpell)
        {
            return "magic_kuang";
        }
        return "xianjing_kuang";
    }
}
