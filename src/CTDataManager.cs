using System.Collections.Generic;

public class CTDataManager
{
    public CTDataManager() { }

    private static CTDataManager sInstance = null;

    public static CTDataManager Instance
    {
        get
        {
            if (sInstance == null)
            {
                sInstance = new CTDataManager();
            }
            return sInstance;
        }
    }

    //文件名，用于CSVParser
    public string TableName()
    {
        return "CTData";
    }

    List<CTData> itemArray;

    /// <summary>
    /// The list keeps file order, which is the order of the tiles on the tower map.
    /// </summary>
    public void InitCTDataManager()
    {
        //TItem表数据
        CTDataTable[] items = CSVParser.Parse<CTDataTable>(TableName());
        itemArray = new List<CTData>();
        //创建Item同时初始化;
        for (int i = 0; i < items.Length; i++)
        {
            CTData ItemInfo = new CTData();
            ItemInfo.Deserialize(items[i]);
            itemArray.Add(ItemInfo);
        }
    }

    public List<CTData> GetAllNewItem()
    {
        return itemArray;
    }
}
