/*
 * Loads the "LevelData" table through CSVParser into LevelData objects and serves them by ID. Each
 * LevelDataTable row holds raw columns, and LevelData.Deserialize turns its text columns into
 * lists, sprite info and Exchange lists using the split helpers below. LevelDataManager is a
 * lazily created single instance. InitLevelDataManager must run before GetAllNewItem or
 * GetNewItem, because both read the list and map it fills.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Raw row of the level table as read by CSVParser; its text columns hold ';'-separated lists that
/// LevelData parses.
/// </summary>
public class LevelDataTable
{
    public int ID;
    public string Name;  //格斗者名称
    public string Icon;  //格斗者头像
    public int Npc1ID;
    public int Npc2ID;
    public int Npc3ID;
    public string Show;
    public int Action;
    public int Pass1;
    public string Props1;
    public string Card1;
    public int Gain1;
    public int Pass2;
    public string Props2;
    public string Card2;
    public int Gain2;
    public int Pass3;
    public string Props3;
    public string Card3;
    public int Gain3;
    public int PassReward;  //通关额外奖励
    public string CardGroup1;  //nsc卡牌组（战斗收集）
    public string CardGroup2;  //nsc卡牌组（战斗小于3收集）
    public string CardGroup3;  //nsc卡牌组（战斗大于3小于6收集）
    public string CompleteReward;  //通天塔完成奖励
}

/// <summary>
/// One Show entry, parsed from "ID*Pass" text.
/// </summary>
public class LevelShow
{
    public SmartInt ID { get; set; }
    public SmartInt Pass { get; set; }
}

/// <summary>
/// 关卡奖励
/// </summary>
public class LevelPropsReward
{
    public int ID { get; set; }
    public int Num { get; set; }
    /// <summary>
    /// Precent is 10000 unless the entry has a third '*' field; see DeserializeForProps.
    /// </summary>
    public int Precent { get; set; }
}

/// <summary>
/// Parsed form of one LevelDataTable row. Show may be null, but the Props, Card and CardGroup lists
/// and CompleteReward are always lists, empty when their column is empty.
/// </summary>
public class LevelData
{
    public int ID { get; set; }
    public SpriteInfoBase Icon { get; set; }
    public string Name { get; set; }  //格斗者名称
    public int Npc1ID { get; set; }
    public int Npc2ID { get; set; }
    public int Npc3ID { get; set; }
    /// <summary>
    /// Show stays null when the Show column is empty, unlike the other list properties.
    /// </summary>
    public List<LevelShow> Show { get; set; }
    public int Action { get; set; }
    public int Pass1 { get; set; }
    public List<LevelPropsReward> Props1 { get; set; }
    public List<int> Card1 { get; set; }
    public int Gain1 { get; set; }
	public List<int> CardGroup1 { get; set; }
    public int Pass2 { get; set; }
    public List<LevelPropsReward> Props2 { get; set; }
    public List<int> Card2 { get; set; }
    public int Gain2 { get; set; }
	public List<int> CardGroup2 { get; set; }
    public int Pass3 { get; set; }
    public List<LevelPropsReward> Props3 { get; set; }
    public List<int> Card3 { get; set; }
    public int Gain3 { get; set; }
	public List<int> CardGroup3 { get; set; }
    public int PassReward { get; set; }  //通关额外奖励
    public List<Exchange> CompleteReward { get; set; }  //通天塔完成奖励

    /// <summary>
    /// Copies the plain columns and parses the text ones in order. A malformed number in any column
    /// throws FormatException and leaves the object partly filled.
    /// </summary>
    public void Deserialize(LevelDataTable ldt)
    {
        ID = ldt.ID;
        Name = ldt.Name;
        Icon = SpriteInfoBase.Deserialize(ldt.Icon);
        Npc1ID = ldt.Npc1ID;
        Npc2ID = ldt.Npc2ID;
        Npc3ID = ldt.Npc3ID;
        if (!string.IsNullOrEmpty(ldt.Show))
        {
            Show = new List<LevelShow>();
            // Example: "12*1;15*2" gives two LevelShow entries, (12, 1) and (15, 2).
            string[] ss = ldt.Show.Split(';');
            foreach (string str in ss)
            {
                LevelShow ls = new LevelShow();
                string[] lss = str.Split('*');
                ls.ID = int.Parse(lss[0]);
                ls.Pass = int.Parse(lss[1]);
                Show.Add(ls);
            }
        }
        Action = ldt.Action;
        Pass1 = ldt.Pass1;
        Props1 = DeserializeForProps(ldt.Props1);
        Card1 = DeserializeForCard(ldt.Card1);
        Gain1 = ldt.Gain1;
		CardGroup1 = DeserializeForCards(ldt.CardGroup1);
        Pass2 = ldt.Pass2;
        Props2 = DeserializeForProps(ldt.Props2);
        Card2 = DeserializeForCard(ldt.Card2);
        Gain2 = ldt.Gain2;
		CardGroup2 = DeserializeForCards(ldt.CardGroup2);
        Pass3 = ldt.Pass3;
        Props3 = DeserializeForProps(ldt.Props3);
        Card3 = DeserializeForCard(ldt.Card3);
        Gain3 = ldt.Gain3;
		CardGroup3 = DeserializeForCards(ldt.CardGroup3);
        PassReward = ldt.PassReward;
        CompleteReward = Exchange.Deserialize(ldt.CompleteReward);
    }

    /// <summary>
    /// Splits "a;b;c" into ints, and null or empty text gives an empty list. For example, "101;102"
    /// gives [101, 102]. DeserializeForCards gives the same result, but this method is an instance
    /// method.
    /// </summary>
    public List<int> DeserializeForCard(string card)
    {
        List<int> cards = new List<int>();
        if (string.IsNullOrEmpty(card))
        {
            return cards;
        }
        string[] ss = card.Split(';');
        foreach (string str in ss)
        {
            cards.Add(int.Parse(str));
        }
        return cards;
    }

    /// <summary>
    /// Example: "3*5;9*1*2500" gives (ID 3, Num 5, Precent 10000) and (ID 9, Num 1, Precent 2500).
    /// Null or empty text gives an empty list.
    /// </summary>
    public static List<LevelPropsReward> DeserializeForProps(string props)
    {
        List<LevelPropsReward> rewards = new List<LevelPropsReward>();
        if (!string.IsNullOrEmpty(props))
        {
            string[] ss = props.Split(';');
            foreach (string str in ss)
            {
                LevelPropsReward lpr = new LevelPropsReward();
                string[] lprs = str.Split('*');
                lpr.ID = int.Parse(lprs[0]);
                lpr.Num = int.Parse(lprs[1]);
                // The default is set first, so two-field entries keep 10000 and only a third field
                // replaces it.
                lpr.Precent = 10000;
                if (lprs.Length > 2)
                {
                    lpr.Precent = int.Parse(lprs[2]);
                }
                rewards.Add(lpr);
            }
        }
        return rewards;
    }
	
	public static List<int> DeserializeForCards(string cardstr)
    {
        List<int> cards = new List<int>();
        if (!string.IsNullOrEmpty(cardstr))
        {
            string[] ss = cardstr.Split(';');
            foreach (string str in ss)
            {
                cards.Add(int.Parse(str));
            }
        }
        return cards;
    }
}

/// <summary>
/// Lazily created single instance that holds every parsed level in table order, with a dictionary
/// keyed by ID.
/// </summary>
public class LevelDataManager
{
    public LevelDataManager() { }

    private static LevelDataManager sInstance = null;

    public static LevelDataManager Instance
    {
        get
        {
            if (sInstance == null)
            {
                sInstance = new LevelDataManager();
            }
            return sInstance;
        }
    }

    //文件名，用于CSVParser
    public string TableName()
    {
        return "LevelData";
    }

    /// <summary>
    /// Parsed rows in table order. If two rows share an ID, both stay here while the map holds only
    /// the last.
    /// </summary>
    List<LevelData> itemArray;

    Dictionary<int, LevelData> KeyTItemMap;

    public void InitLevelDataManager()
    {
        //数据结构初始化_必须在数据初始化调用之前
        KeyTItemMap = new Dictionary<int, LevelData>();

        //TItem表数据
        LevelDataTable[] items = CSVParser.Parse<LevelDataTable>(TableName());
        itemArray = new List<LevelData>();
        //创建Item同时初始化;
        for (int i = 0; i < items.Length; i++)
        {
            LevelData ItemInfo = new LevelData();
            ItemInfo.Deserialize(items[i]);
            itemArray.Add(ItemInfo);
            // itemArray[i] is the ItemInfo added just above, because the list grows by one on each
            // pass, so index i always matches the current row.
            KeyTItemMap[itemArray[i].ID] = ItemInfo;
        }
    }

    public List<LevelData> GetAllNewItem()
    {
        return itemArray;
    }

    /// <summary>
    /// On a miss TryGetValue leaves ret null, so the null check always passes and a SystemInfoWnd
    /// message names the key. The caller then gets a new, unfilled LevelData rather than null.
    /// </summary>
    public LevelData GetNewItem(int key)
    {
        LevelData ret;
        if (KeyTItemMap.TryGetValue(key, out ret))
        {
            return ret;
        }
        if (ret == null)
        {
            Window<SystemInfoWnd>.instance.Open("LevelData id : " + key + " is none");
        }
        return new LevelData();
    }

}
