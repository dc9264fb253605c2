/*
 * Holds a weal config row in raw and parsed forms. WealData.Deserialize copies the ID, name, info,
 * type and content fields unchanged, and it parses only the reward string, turning it into a
 * PropsReward through PropsReward.Deserialize.
 */
#pragma warning disable 649 // 通知没有指定对序列化而言必要的值的变量
using System;
using UnityEngine;

public class WealDataTable
{
    public int ID;
    public string Name;
    public string Info;
    public int Type;
    public int Content;
    public string Reward;

}


public class WealData
{
    public WealData()
    { }
    public int ID { get; set; }
    public string Name { get; set; }
    public string Info { get; set; }
    public int Type { get; set; }
    public int Content { get; set; }
    public PropsReward Reward { get; set; }
    public void Deserialize(WealDataTable wdt)
    {
        ID = wdt.ID;
        Name = wdt.Name;
        Info = wdt.Info;
        Type = wdt.Type;
        Content = wdt.Content;
        Reward = PropsReward.Deserialize(wdt.Reward);
    }
}
