/*
 * Holds one inventory entry; a new one starts with num 1.
 */
using System;

[Serializable]
public class Item
{
    public SmartInt id;
    public SmartInt lv;
    public SmartInt num;
    public SmartInt type;

    public Item()
    {
		num = 1;
    }

    /// <summary>
    /// Copies id, lv and type only; num keeps its own value.
    /// </summary>
    public void Deserialize(Item item)
    {
        id = item.id;
        lv = item.lv;
        type = item.type;
    }
}
