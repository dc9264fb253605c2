using UnityEngine;

public class ConsumeData
{
    public ConsumeData()
    {}
    public SmartInt ID{ get; set; }
    public SmartInt Num{ get; set; }

    /// <summary>
    /// Ids 2, 3 and 4 have their own icons; every other id, including unknown ones, falls back to
    /// "shouji".
    /// </summary>
    public static string GetIcon(SmartInt id)
    {
        if(id == 2)
        {
            return "gold";
        }
        if (id == 3)
        {
            return "zuanshi";
        }
        if (id == 4)
        {
            return "shandian";
        }
        return "shouji";
    }
}
