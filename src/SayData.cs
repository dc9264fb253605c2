/*
 * Turns "atlas*name" icon text into a SpriteInfoBase and uses it when copying a SayDataTable row
 * into SayData, whose other fields pass through unchanged.
 */
using UnityEngine;

public class SpriteInfoBase
{
    public string Atlas { get; set; }
    public string Name { get; set; }

    public static SpriteInfoBase Deserialize(string icon)
    {
        SpriteInfoBase sprite = null;
        // Null or empty text gives null. Text without '*' throws IndexOutOfRangeException, and any
        // parts after the second are ignored.
        if (!string.IsNullOrEmpty(icon))
        {
            string[] ss = icon.Split('*');
            sprite = new SpriteInfoBase();
            sprite.Atlas = ss[0];
            sprite.Name = ss[1];
        }
        return sprite;
    }
}

public class SayData
{
    public SmartInt ID { get; set; }
    public string Name { get; set; }

    public string Say { get; set; }

    public SpriteInfoBase Icon { get; set; }
    
    public SmartInt Pos { get; set; }

    /// <summary>
    /// 数据转换
    /// </summary>
    public void Deserialize(SayDataTable sdt)
    {
        ID = sdt.ID;
        Name = sdt.Name;
        Say = sdt.Say;
        Icon = SpriteInfoBase.Deserialize(sdt.Icon);
        Pos = sdt.Pos;
    }
}
