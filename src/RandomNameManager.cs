/*
 * Loads the "RandomName" table and builds a random name by joining the Name1 of one row with the
 * Name2 of another, each row chosen by ID. The rows are stored as read, with no conversion class,
 * in an array and a by-ID map. InitRandomNameManager must run before GetRandomName, which reads
 * both.
 */
using UnityEngine;
using System.Collections.Generic;

public class RandomNameTable
{
    public SmartInt ID;
    public string Name1;
    public string Name2;
}

public class RandomNameManager
{

    public RandomNameManager() { }

    private static RandomNameManager sInstance = null;

    public static RandomNameManager Instance
    {
        get
        {
            if (sInstance == null)
            {
                sInstance = new RandomNameManager();
            }
            return sInstance;
        }
    }

    //文件名，用于CSVParser
    public string TableName()
    {
        return "RandomName";
    }

    RandomNameTable[] itemArray;

    Dictionary<int, RandomNameTable> KeyTItemMap;

    public void InitRandomNameManager()
    {
        //数据结构初始化_必须在数据初始化调用之前
        KeyTItemMap = new Dictionary<int, RandomNameTable>();

        //TItem表数据
        RandomNameTable[] items = CSVParser.Parse<RandomNameTable>(TableName());
        itemArray = new RandomNameTable[items.Length];
        //创建Item同时初始化;
        for (int i = 0; i < items.Length; i++)
        {
            itemArray[i] = items[i];
            KeyTItemMap[(int)itemArray[i].ID] = items[i];
        }
    }

    /// <summary>
    /// Range(1, n + 1) with ints excludes n + 1, so IDs are drawn from 1 to n. Names therefore
    /// assume IDs run 1..n, and a missing ID throws.
    /// </summary>
    public string GetRandomName()
    {
        int first = UnityEngine.Random.Range(1,itemArray.Length + 1);
        // The two draws are independent, so they may pick the same row. With 30 rows, draws of 4
        // and 17 give row 4's Name1 followed by row 17's Name2.
        int second = UnityEngine.Random.Range(1, itemArray.Length + 1);
        string firstName = KeyTItemMap[first].Name1;
        string secondName = KeyTItemMap[second].Name2;
        return firstName + secondName;
    }
}
