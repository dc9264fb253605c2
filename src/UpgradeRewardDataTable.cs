/*
 * Holds a level reward config row in two forms: UpgradeRewardDataTable keeps the raw fields, and
 * UpgradeRewardData holds the parsed copy. The fields come in five numbered sets of Pos, Cards and
 * Price, and the deserializer always matches each number to the same number.
 */
#pragma warning disable 649 // 通知没有指定对序列化而言必要的值的变量
using System.Collections.Generic;
using UnityEngine;

// 等级奖励配置表数据
public class UpgradeRewardDataTable
{
    public SmartInt ID;
    public SmartInt Pos1;
    public SmartInt Pos2;
    public SmartInt Pos3;
    public SmartInt Pos4;
    public SmartInt Pos5;
    public string Cards1;
    public string Cards2;
    public string Cards3;
    public string Cards4;
    public string Cards5;
    public SmartInt Price1;
    public SmartInt Price2;
    public SmartInt Price3;
    public SmartInt Price4;
    public SmartInt Price5;

}


/// <summary>
/// 升级奖励的数据结构
/// </summary>
public class UpgradeRewardData
{
    public UpgradeRewardData()
    { }
    public SmartInt ID { get; set; }
    public SmartInt Pos1 { get; set; }
    public SmartInt Pos2 { get; set; }
    public SmartInt Pos3 { get; set; }
    public SmartInt Pos4 { get; set; }
    public SmartInt Pos5 { get; set; }
    public List<Exchange> Cards1 { get; set; }
    public List<Exchange> Cards2 { get; set; }
    public List<Exchange> Cards3 { get; set; }
    public List<Exchange> Cards4 { get; set; }
    public List<Exchange> Cards5 { get; set; }

    public SmartInt Price1 { get; set; }
    public SmartInt Price2 { get; set; }
    public SmartInt Price3 { get; set; }
    public SmartInt Price4 { get; set; }
    public SmartInt Price5 { get; set; }

    /// <summary>
    /// Only the Cards fields are parsed; ID, Pos and Price are copied unchanged, so a sixth set
    /// would need a field in both classes plus lines here.
    /// </summary>
    public void Deserialize(UpgradeRewardDataTable urdt)
    {
        ID = urdt.ID;
        Pos1 = urdt.Pos1;
        Pos2 = urdt.Pos2;
        Pos3 = urdt.Pos3;
        Pos4 = urdt.Pos4;
        Pos5 = urdt.Pos5;
        // The five card strings all go through one parser, so they share one Exchange text format.
        Cards1 = Exchange.Deserialize(urdt.Cards1);
        Cards2 = Exchange.Deserialize(urdt.Cards2);
        Cards3 = Exchange.Deserialize(urdt.Cards3);
        Cards4 = Exchange.Deserialize(urdt.Cards4);
        Cards5 = Exchange.Deserialize(urdt.Cards5);
        Price1 = urdt.Price1;
        Price2 = urdt.Price2;
        Price3 = urdt.Price3;
        Price4 = urdt.Price4;
        Price5 = urdt.Price5;
    }

}
