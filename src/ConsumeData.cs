/*
 * Holds a consumed item's id and amount, and maps an id to an icon name.
 */
using UnityEngine;

public class ConsumeData
{
    public ConsumeData()
    {}
    public SmartInt ID{ get; set; }
    public SmartInt Num{ get; set; }

    /// <summary>
    /// Gold, Masonry and Strength each get their own name; any other id gets the last name.
    /// </summary>
    public static string GetIcon(SmartInt id)
    {
        if(id == (int)PropsType.Gold)
        {
            return "gold";
        }
        if (id == (int)PropsType.Masonry)
        {
            return "zuanshi";
        }
        if (id == (int)PropsType.Strength)
        {
            return "shandian";
        }
        return "shouji";
    }
}
